/*
 * Response shape with a status, a utc number, an error and a data object holding id, name and
 * level.
 */
using UnityEngine;

public class ProfilePropertiesResponse
{
    public string status;
    public int utc;
    public ErrorResult error;
    public ProfilePropertiesData data;
}

public class ProfilePropertiesData
{
    public string id;
    public string name;
    public int level;
}
