/*
 * Builds the side-by-side world selection pages from the user profile. EarlySetup runs on the
 * welcome-graphics event and sets the preloaded flag. Setup runs on profile created or received
 * events and rebuilds only after that flag is set. Each rebuild maps profile world data to
 * WorldModel objects, creates one page per world plus a trailing more-worlds page, and hands them
 * to NotificationCenter and WorldUI. It then compares active world ids against those remembered
 * from the earlier profile to announce a newly unlocked world. unlockedWorlds, firstLoad and
 * instantiatedWorlds carry state from one rebuild to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityEngine.EventSystems;
using SimpleUI;

public class WorldLoader : MonoBehaviour
{
    public Transform prefab;
    public WorldModel[] worlds;
    public Transform panel;
    public ScrollRect scrRect;
    private WorldUI ui;
    private List<int> unlockedWorlds = new List<int>();

    /// <summary>
    /// Until EarlySetup has run once, Setup ignores profile events entirely.
    /// </summary>
    private bool hasBeenPreloaded = false;

    [SerializeField] private Transform moreWorldsPrefab;

    private List<Transform> instantiatedWorlds = new List<Transform>();

    private bool firstLoad = true;

    private bool hasSetupBeenCompleted = false;

    [SerializeField] private List<GameObject> eventPassTargets = null;

	void Start () 
    {
        NotificationCenter.Instance.ProfileCreatedMessageEvent += Setup;
        NotificationCenter.Instance.ProfileReceivedMessageEvent += Setup;
        NotificationCenter.Instance.WelcomeGraphicsLoadedEvent += EarlySetup;
        this.ui = this.gameObject.GetComponent<WorldUI>();
	}

    private void EarlySetup()
    {
        // On a repeat EarlySetup, a destroyed page in the list makes it return without rebuilding.
        // Otherwise the old pages are cleared before the rebuild.
        if(hasSetupBeenCompleted == true)
        {
            foreach(Transform t in instantiatedWorlds)
            {
                if (t == null)
                {
                    return;
                }
            }
            Destroy();
        }

        GetWorlds();
        LoadWorlds();
        hasSetupBeenCompleted = true;
        hasBeenPreloaded = true;
    }

    private void Setup()
    {
        if(hasBeenPreloaded == true)
        {
            if(hasSetupBeenCompleted == true)
            {
                Destroy();
            }

            GetWorlds();
            LoadWorlds();
            hasSetupBeenCompleted = true;
        }        
    }

    private void Destroy()
    {
        // Empties the model array and destroys every tracked page. The list is replaced with a new
        // empty one, so later loads start with no stale entries.
        worlds = new WorldModel[0];     

        foreach(Transform tran in instantiatedWorlds)
        {
            Destroy(tran.gameObject);
        }
        instantiatedWorlds = new List<Transform>();
    }

    public void GetWorlds()
    {
        this.worlds = GetWorldsFromProfile();
    }

    public Transform[] AddItem(int i, Transform[] transforms)
    {
        var screenWidth = WelcomeUIReferences.Instance.welcomeUICanvas.pixelRect.width;
        // The more-worlds page sits i screen widths to the right and goes into a copy that is one
        // element longer, at index i. Example: with 3 worlds, i is 3, the new array has 4 slots,
        // and the page is last at an offset of 3×width.
        Transform instantiatedObject = Instantiate(moreWorldsPrefab, panel);
        instantiatedObject.position = new Vector2(instantiatedObject.position.x + i * screenWidth, instantiatedObject.position.y); 

        Transform[] newItems = new Transform[transforms.Length + 1];
        for (int j = 0; j < transforms.Length; j++)
        {
            newItems[j] = transforms[j];
        }
        transforms = newItems; 
        transforms[i] = instantiatedObject;

        instantiatedWorlds.Add(instantiatedObject);
        ui.wps.AddPanel(moreWorldsPrefab);

        return transforms;
    }

    public WorldModel[] GetWorldsFromProfile()
    {
        int totalWorldCount = ProfileConfig.userProfile.attachments.worlds.Length;
        var wd = new WorldModel[totalWorldCount];       

        int count = 0;
        // Sorting by id makes page order follow ascending world id, whatever order the profile
        // lists them in.
        foreach (var wdr in ProfileConfig.userProfile.attachments.worlds.OrderBy(a => a.id).ToList())
        {
            try
            {
                WorldModel wo = new WorldModel();

                wo.index = wdr.id;
                wo.nameKey = wdr.nameKey;
                wo.name = wdr.name;
                wo.entryFee = new EntryFee("Coins", wdr.entryfee);
                // The reward is always twice the entry fee: a fee of 50 gives a reward of 100.
                wo.reward = new RewardWorld("Coins", wdr.entryfee * 2);
                wo.tileCount = wdr.cards;
                wo.ruleDescription = wdr.description;
                wo.descriptionKey = wdr.descriptionKey;
                wo.descriptionPairsCount = wdr.descriptionPairsCount;

                try
                {
                     // With no matching progress entry, SingleOrDefault yields null and reading
                     // requiredCards throws. The same happens when more than one entry matches.
                     // Either way the catch leaves the world with no missing cards.
                     wo.missingCards = ProfileConfig.userProfile.world
                    .Where(a => a.id == wdr.id).SingleOrDefault().requiredCards;
                }
                catch
                {
                    wo.missingCards = new int[0];
                }
               
                wo.requiredLevel = wdr.requiredLevel;                                     
                wo.gridSize = wdr.gridSize;
                wo.assetBundle = wdr.bundle;
                wo.rewers = wdr.rewers;

                // count only advances on success, so a world that fails to map is dropped when
                // the array is trimmed to count.
                wd[count] = wo;        

                Debug.Log("Now: " + wo.index);

                count++;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Shrinks the array to the worlds that mapped without an exception, dropping the unused
        // tail slots.
        Array.Resize(ref wd, count);
        return wd;
    }
       

    public void LoadWorlds()
    {
        // Destroys the pages of any earlier load. Their entries stay in instantiatedWorlds, which
        // only Destroy() replaces.
        foreach(Transform tran in instantiatedWorlds)
        {
            Destroy(tran.gameObject);
        }

        int i = 0;

        Transform[] transforms = new Transform[this.worlds.Length];

            List<int> activeWorlds = new List<int>();

            // Active ids come from ProfileController's current profile, not from ProfileConfig.
            foreach (var card in ProfileController.Instance.playerProfile.world)
            {
                if (card.active)
                {
                    activeWorlds.Add(card.id);
                }
            }

        foreach (var w in this.worlds)
        {
            var screenWidth = WelcomeUIReferences.Instance.welcomeUICanvas.pixelRect.width;

            Transform instantiatedObject = Instantiate(prefab, panel);
            // Page i is offset by i canvas widths, so each world sits exactly one screen beyond
            // the previous one.
            instantiatedObject.position = new Vector2(instantiatedObject.position.x + i * screenWidth, instantiatedObject.position.y); 

            WorldComponent insParameters = null;

            WrapperController wrapperController = instantiatedObject.GetComponent<WrapperController>();
            if (wrapperController != null)
            {
                wrapperController.scrRect = scrRect;
                insParameters = wrapperController.GetWrapperContent().GetComponent<WorldComponent>();
            }
            else
            {
                Debug.LogError("missing wrapperController");
            }

            if (insParameters != null)
            {
                insParameters.Load(w, eventPassTargets);
            }
            else
            {
                Debug.LogError("missing worldComponent");
            }

            transforms[i] = instantiatedObject;
            instantiatedWorlds.Add(instantiatedObject);
            i++;
        }

        // Only the first load sets a baseline: the active ids of previousProfile if there is one,
        // else the current active ids. With the current ids as baseline, nothing counts as new.
        if (firstLoad == true)
        {
            if (ProfileConfig.previousProfile != null)
            {

                Debug.Log("Worlds: count:" + ProfileConfig.previousProfile.world
                    .Where(a => a.active == true)
                    .Distinct()
                    .ToList()
                    .Count);

                unlockedWorlds = ProfileConfig.previousProfile.world
                .Where(a => a.active == true)
                .Select(c => c.id)
                .Distinct()
                .ToList();
            }
            else
            {
                unlockedWorlds = activeWorlds;
            }
        }

        // Appends the more-worlds page after the last world before the pages are announced and
        // handed to WorldUI.
        var newTransforms = this.AddItem(i, transforms);
        NotificationCenter.Instance.OnWorldsLoaded(newTransforms);

        this.ui.LoadPanels(newTransforms);

        // Disabling and re-enabling the layout group makes it lay out the newly created children
        // again.
        var hpg = panel.GetComponent<HorizontalLayoutGroup>();
        hpg.enabled = false;
        hpg.enabled = true;

        // The first active id missing from the baseline counts as newly unlocked, and the break
        // announces only that one. Example: baseline {1,2} and active {1,2,3} report world 3. On
        // the first load the notice is delayed through a coroutine; later loads send it at once.
        foreach (var id in activeWorlds)
        {
            if(unlockedWorlds.Contains(id) == false)
            {
                Debug.Log("Found new unlocked world!");

                if (firstLoad == true)
                {
                    StartCoroutine(WaitTillMoveToNewWorldAuto(0.5f, id));
                }
                else
                {
                    NotificationCenter.Instance.OnNewWorldUnlocked(id);
                }
        
                break;
            }
        }

        firstLoad = false;
        // From now on the baseline is the current active set, so the next reload reports only
        // worlds unlocked since this one.
        unlockedWorlds = activeWorlds;

        // Both profile slots now point at the current profile, which becomes the comparison point
        // for the next load.
        ProfileConfig.previousProfile = ProfileController.Instance.playerProfile;
        ProfileConfig.userProfile = ProfileController.Instance.playerProfile;        
    }

    /// <summary>
    /// Waits time, announces the unlock, waits a third of time, then signals readiness to move.
    /// With 0.5 that is about 0.5 s and 0.67 s after start.
    /// </summary>
    private IEnumerator WaitTillMoveToNewWorldAuto(float time, int index)
    {
        Debug.Log("qweasd WorldLoader");
        yield return new WaitForSeconds(time);
        NotificationCenter.Instance.OnNewWorldUnlocked(index);

        yield return new WaitForSeconds(time / 3f);
        NotificationCenter.Instance.OnReadyToMoveToWorld();
    }

    /// <summary>
    /// Removes the same three handlers that Start subscribed.
    /// </summary>
    private void OnDestroy()
    {
       NotificationCenter.Instance.ProfileCreatedMessageEvent -= Setup;
       NotificationCenter.Instance.ProfileReceivedMessageEvent -= Setup;
       NotificationCenter.Instance.WelcomeGraphicsLoadedEvent -= EarlySetup;
    }
}
