using Ez.Pooly;
using UnityEngine;

/// <summary>
/// A projectile: once fired it flies straight along its forward axis until it has covered its
/// range or hits something. Only the copy that owns the shot (isMine) applies damage.
/// </summary>
public class BulletManager : MonoBehaviour
{
    public GameObject flashPrefab;
    // Team of shots fired without a shooter (enemy projectiles); a shooter's own team replaces it.
    public int team;
    [HideInInspector] public int damage;
    [HideInInspector] public bool isCritical;
    [HideInInspector] public CharModel shooterModel;
    [HideInInspector] public Transform shooterTransform;

    private float speed;
    private float range;
    private float travelled;
    private bool isMine;
    private bool fired;
    private StartExplode startExplode;

    void Awake()
    {
        // Explosive projectiles leave the impact, the damage and the despawn to StartExplode.
        startExplode = GetComponent<StartExplode>();
    }

    public void Fire(int _damage, bool _isCritical, float _speed, float _range, CharModel _shooter, Transform _shooterTransform, bool _isMine)
    {
        damage = _damage;
        isCritical = _isCritical;
        speed = _speed;
        range = _range;
        shooterModel = _shooter;
        shooterTransform = _shooterTransform;
        isMine = _isMine;
        if (_shooter != null)
            team = _shooter.team;

        travelled = 0f;
        fired = true;
    }

    void Update()
    {
        // A grenade that has landed (kinematic) stays where it is until it blows up.
        if (!fired || (startExplode != null && startExplode.rigidBody.isKinematic))
            return;

        float step = speed * Time.deltaTime;
        transform.position += transform.forward * step;
        travelled += step;

        if (travelled >= range)
        {
            if (startExplode != null)
                startExplode.Explode();
            else
                Remove();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!fired || startExplode != null)
            return;

        if (other.CompareTag("Houses"))
        {
            Remove();
            return;
        }

        BulletDetect bulletDetect = other.GetComponent<BulletDetect>();
        if (bulletDetect == null)
            return;

        // Shots pass through their shooter, its team mates and targets immune to this team.
        CharModel target = bulletDetect.GetComponent<CharModel>();
        if ((target != null && target == shooterModel) || bulletDetect.myTeam == team ||
            (bulletDetect.teamImmunity != null && System.Array.IndexOf(bulletDetect.teamImmunity, team) >= 0))
            return;

        if (isMine)
            bulletDetect.Hit(damage, isCritical, shooterModel);

        // A hero that is shot learns who shot it (bots turn toward the shooter).
        if (target != null && target.onDetectShoot != null)
            target.onDetectShoot(shooterModel, shooterTransform);

        Remove();
    }

    void Remove()
    {
        fired = false;
        // Network-instantiated projectiles are destroyed by their owner; pooled ones go back to the pool.
        PhotonView view = gameObject.GetPhotonView();
        if (view != null && !PhotonNetwork.offlineMode)
        {
            if (view.isMine)
                PhotonNetwork.Destroy(gameObject);
        }
        else
        {
            Pooly.Despawn(transform);
        }
    }
}
