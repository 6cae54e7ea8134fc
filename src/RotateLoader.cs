using UnityEngine;

public class RotateLoader : MonoBehaviour {

    public float rotation;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
        // Degrees per frame around Z, so spin speed follows the frame rate.
        transform.Rotate(0, 0, rotation);
	}
}
