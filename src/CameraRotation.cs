/*
 * Each LateUpdate, after Update has had the chance to move the main camera, copies the camera's
 * Euler angles onto this object and adds 0.1 degree to the y angle.
 */
using UnityEngine;

public class CameraRotation : MonoBehaviour
{
	private float turnVal = 0.1f;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	
	void LateUpdate ()
	{
        Vector3 rotation;
        rotation = new Vector3(Camera.main.transform.rotation.eulerAngles.x,
                   Camera.main.transform.rotation.eulerAngles.y + turnVal,
                   Camera.main.transform.rotation.eulerAngles.z);
        this.transform.rotation = Quaternion.Euler(rotation);                  
	}
}
