/*
 * Static pass-through that starts an asynchronous scene load and discards the returned operation.
 */
using UnityEngine.SceneManagement;

public class SceneManagerWrapper  {

	
	public static void LoadSceneAsync(string scene)
	{
		SceneManager.LoadSceneAsync(scene);
	}
}
