/*
 * Spins this object about its up axis from horizontal mouse or touch drags on the upper part of
 * the screen. Each press sets the spin speed to speed. The speed decays by 0.1 per second and
 * drops to zero on release.
 */
using UnityEngine;

public class RotateOnTouch : MonoBehaviour {
	public float f_lastX;
	public float f_steps;
	public float speed;
	float m_speed;
	public float f_difX = 0.5f;
	public int i_direction = 1;

	public float screenHeightFactorLimit = 2f;

	// Use this for initialization
	void Start () {

	
	}
	
	// Update is called once per frame
	void Update () {

		if(m_speed>0){
			m_speed -= 0.1f * Time.deltaTime;
		}


		if(m_speed<0){
			m_speed = 0;
		}

		// With the default factor of 2, input on the lower half of the screen is ignored, though
		// the speed still decays.
		if(Input.mousePosition.y < Screen.height/screenHeightFactorLimit) {
			return;
		}

		if(Input.GetMouseButtonDown(0)){
			f_difX = 0;

			m_speed = speed;
		}
		else if(Input.GetMouseButton(0) && Input.GetAxis("Mouse Y") > -0.1f ){

			f_difX = Mathf.Abs(f_lastX - Input.GetAxis("Mouse X"));

			if(f_lastX < Input.GetAxis("Mouse X")){
				i_direction = -1;

				this.transform.Rotate(Vector3.up, -f_difX * m_speed);
			}
			
			if(f_lastX > Input.GetAxis("Mouse X")){
				i_direction = 1;
				
				this.transform.Rotate(Vector3.up, f_difX * m_speed);
			}
			
			f_lastX = -Input.GetAxis("Mouse X");

			
		}else{
			// When there is no drag, the rotation step eases toward 0.5 by 0.05 per frame, and
			// spinning continues in the last direction.
			if(f_difX > 0.5f){
				f_difX -= 0.05f;
			}
			if(f_difX < 0.5f){
				f_difX += 0.05f;
			}
			
			this.transform.Rotate(Vector3.up, f_difX * i_direction  * m_speed);
		}

		if(Input.GetMouseButtonUp(0)){
			
			m_speed = 0;
		}

		

	}
}
