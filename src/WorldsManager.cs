/*
 * Keeps one scene-wide instance that answers world lookups against ProfileConfig.userProfile.
 * Static world data lives in attachments.worlds and per-player progress in world. The instance
 * also stores the last selected world in PlayerPrefs, along with a flag that WorldUI checks before
 * saving a world choice.
 */
using UnityEngine;

public class WorldsManager : MonoBehaviour
{
    public static WorldsManager Instance;

    string lastSelectedWorldPrefName = "lastWoldSelected";
    bool canChangeWorld = true;

    private void Awake()
    {
        // The first instance wins. Any later one destroys its whole GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void SetLastSelectedWorld(int selectedWorld)
    {
        PlayerPrefs.SetInt(lastSelectedWorldPrefName, selectedWorld);
    }

    public int GetLastSelectedWorld()
    {
        // PlayerPrefs.GetInt returns 0 when nothing has been saved yet.
        return PlayerPrefs.GetInt(lastSelectedWorldPrefName);
    }

    public WorldDataResult GetNextWorld()
    {
        int id;
        int dropCard = 0;       

        // userProfile.world must be non-empty here, or the indexing throws. If the last progress
        // entry needs no more cards, the next world is id+1; otherwise it is that same id.
        // Example: last id 4 with no cards gives 5, with two cards gives 4.
        if (ProfileConfig.userProfile.world[ProfileConfig.userProfile.world.Length - 1].requiredCards.Length == 0)
        {
            dropCard = 1;
        }

        id = ProfileConfig.userProfile.world[ProfileConfig.userProfile.world.Length - 1].id + dropCard;

        for (int i = 0; i < ProfileConfig.userProfile.attachments.worlds.Length; i++)
        {
            if (ProfileConfig.userProfile.attachments.worlds[i].id == id)
            {
                return ProfileConfig.userProfile.attachments.worlds[i];
            }
        }

        // If the computed id has no world data, the last world in attachments is returned instead
        // of null.
        return ProfileConfig.userProfile.attachments.worlds[ProfileConfig.userProfile.attachments.worlds.Length - 1];
    }

    public WorldDataResult GetWorld(int id)
    {
        for (int i = 0; i < ProfileConfig.userProfile.attachments.worlds.Length; i++)
        {
            if (ProfileConfig.userProfile.attachments.worlds[i].id == id)
            {
                return ProfileConfig.userProfile.attachments.worlds[i];
            }
        }

        return ProfileConfig.userProfile.attachments.worlds[ProfileConfig.userProfile.attachments.worlds.Length - 1];
    }

    public WorldsResponse GetWorldResponse(int worldID)
    {
        for (int i = 0; i < ProfileConfig.userProfile.world.Length; i++)
        {
            if (ProfileConfig.userProfile.world[i].id == worldID)
            {
                return ProfileConfig.userProfile.world[i];
            }
        }

        // Unlike GetWorld, this returns null when there is no progress entry, so callers must
        // check.
        return null;
    }

    public string GetNextWorldCardBackgroundName()
    {
        return GetNextWorld().rewers;        
    }

    public string GetWorldCardBackgroundName(int id)
    {
        return GetWorld(id).rewers;
    }

    public bool ChangeWorldPossible()
    {
        return canChangeWorld;
    }

    public void SetChangeWorldPossible(bool changePossible)
    {
        this.canChangeWorld = changePossible;
    }
}
