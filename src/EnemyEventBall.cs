/*
 * Throws a ball from Muzzle. The public methods are called from outside. CreateBall shows the held
 * ball, and RemoveBall hides it and fires a projectile. StopZombie and MoveZombie halt the agent
 * or restore it to currentSpeed. Offline, the projectile comes from the pool. Online, only the
 * client that owns this view instantiates it over the network, so each throw yields one ball.
 */
using UnityEngine;

public class EnemyEventBall : MonoBehaviour {


	public StateControlEnemy controlZombie;

	public GameObject ballThrow;

	public GameObject ballThrowPrefab;

	public Transform Muzzle;

	public float speed;

	public float range;

	public int team;

	private PhotonView photonView;

	private bool offlineMode; 


	public void Awake()
	{
		// The view is cached once here, and FireBall reads isMine from it on every throw.
		photonView = this.gameObject.GetPhotonView ();

	}

	void Start()
	{
		offlineMode = PhotonNetwork.offlineMode;
	}

	public void CreateBall()
	{
		ballThrow.SetActive (true);
	}

	public void RemoveBall()
	{
		ballThrow.SetActive (false);
		FireBall ();

	}

	public void StopZombie()
	{
		// The guard skips changing the agent speed when the enemy object is inactive.
		if (controlZombie.gameObject.activeSelf)
			controlZombie.agent.speed = 0;
	}

	public void MoveZombie()
	{
		if (controlZombie.gameObject.activeSelf)
			controlZombie.agent.speed = controlZombie.currentSpeed;
	}
		

	void FireBall()
	{
        Transform pooledBullet = null;

        if (PhotonNetwork.offlineMode)
        {
            pooledBullet = Ez.Pooly.Pooly.Spawn(ballThrowPrefab.transform, Muzzle.position, Muzzle.rotation);
            // Speed is scaled by 20, so a speed of 1.5 launches at 30.
            pooledBullet.GetComponent<BulletManager>().Fire(controlZombie.enemyStats.damage, false, speed * 20, range, null, null, true);

        }
        else if (photonView.isMine)
		{
            // Only the owner reaches this branch. Other clients receive the networked instance
            // instead of spawning their own.
            GameObject bullet = PhotonNetwork.Instantiate(ballThrowPrefab.name, Muzzle.position, Muzzle.rotation, 0, null);
            bullet.GetPhotonView().TransferOwnership(PhotonNetwork.player);
            pooledBullet = bullet.transform;
            pooledBullet.GetComponent<BulletManager>().Fire(controlZombie.enemyStats.damage, false, speed * 20, range, null, null, photonView.isMine);
        }
	}
}
