using UnityEngine;

using UnityEngine.Advertisements;


/// <summary>
/// Marks the screen corners in the scene by raycasting onto colliders. A corner whose ray misses
/// stays at Vector3.zero. The top-right corner is never computed.
/// </summary>
public class TestScript : MonoBehaviour
{

    Vector3 topleft;
    Vector3 topright;
    Vector3 bottomleft;
    Vector3 bottomright;
    public Transform cube;

	private void Start()
	{
        
		// unproject our four edges

		// bottom left
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(0f, 0f, 0f));
		Vector3 newPos;


		if (Physics.Raycast(ray, out hit))
		{
			newPos = hit.point;
			Debug.DrawLine(Camera.main.transform.position, hit.point, Color.black, 60f);
			bottomleft = newPos;
		}

		// bottom right

		RaycastHit hit1;
		Ray ray1 = Camera.main.ScreenPointToRay(new Vector3(Screen.width, 0f, 0f));
		Vector3 newPos1;

		if (Physics.Raycast(ray1, out hit1))
		{
			newPos1 = hit1.point;
			Debug.DrawLine(Camera.main.transform.position, hit1.point, Color.black, 60f);
			bottomright = newPos1;
		}

		// top left

		RaycastHit hit2;
		Ray ray2 = Camera.main.ScreenPointToRay(new Vector3(0f, Screen.height, 0f));
		Vector3 newPos2;

		if (Physics.Raycast(ray2, out hit2))
		{
			newPos2 = hit2.point;
			Debug.DrawLine(Camera.main.transform.position, hit2.point, Color.black, 60f);
			topleft = newPos2;
		}

		Instantiate(cube, topleft, cube.transform.rotation);
		Instantiate(cube, bottomright, cube.transform.rotation);
		Instantiate(cube, bottomleft, cube.transform.rotation);

		// find y, x coordinate  of middle cordinate point
		float y = topleft.y - (topleft.y - bottomleft.y) * 0.8f;
		float x = topleft.x;
		float z = topleft.z;


		Vector3 middleCoord = new Vector3(x, y, z);

		Instantiate(cube, middleCoord, cube.transform.rotation);

        // find middle point between bottom right and top left

        Vector3 middlePoint;
        Vector3 normalisedVector = new Vector3(topleft.x + bottomright.x, topleft.y +bottomright.y, 0);

        // Halving the sum gives the average of the two corners. A sum of (6, 8) becomes (3, 4).
        middlePoint = normalisedVector * 0.5f;
        middlePoint.z = topleft.z;

        Instantiate(cube, middlePoint, cube.rotation);
	}

}
