/*
 * Every 0.1 seconds, yaws the object toward the main camera, keeping a fixed 90-degree X tilt and
 * zero roll.
 */
using UnityEngine;

public class RotateTowardCamera : MonoBehaviour {
	private Transform MyTransform;
	private Camera Cam;
	// Use this for initialization
	void Start () {
		MyTransform = transform;
		
		InvokeRepeating("LookToCam",0,0.1f);
	}
	
	void LookToCam(){
		MyTransform.LookAt(Camera.main.transform.position,Vector3.up);
		MyTransform.rotation=Quaternion.Euler(90,MyTransform.rotation.eulerAngles.y,0);
	}
}
