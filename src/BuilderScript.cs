/*
 * Holds a path and two build switches set in the Inspector.
 */
using UnityEngine;

public class BuilderScript : MonoBehaviour
{
    public string path;
    public bool leaveOnlyNewest;
    public bool openOnBuild;
}
