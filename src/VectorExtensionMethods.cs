/// <summary>
/// Extension methods that multiply two Unity vectors component by component, passing the work to
/// Vector3.Scale and Vector2.Scale.
/// </summary>
public static class VectorExtensionMethods  
{
	public static UnityEngine.Vector3 ElementMultiplication(this UnityEngine.Vector3 a, UnityEngine.Vector3 b)
	{
		return UnityEngine. Vector3.Scale(a, b);
	}
    public static UnityEngine.Vector2 ElementMultiplication(this UnityEngine. Vector2 a, UnityEngine.Vector2 b)
	{
		return UnityEngine. Vector2.Scale(a, b);
	}
}
