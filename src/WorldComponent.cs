/*
 * Drives one world card in the world-selection screen. Load takes a WorldModel and fills in the
 * localized texts, background and bonus sprites. It wires the card's button so a tap checks the
 * level and card requirements, then the coin balance, and then either starts the gameplay scene or
 * opens the not-enough-coins panel. The scroller calls SetVisibilityBlend and SetUnlock to fade
 * cards by their screen position and to play the unlock animation. Every method that reads model
 * needs Load to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class WorldComponent : MonoBehaviour {

    public TextMeshProUGUI nameText;

    public TextMeshProUGUI ruleText;

    public Button ruleBtn;

    public TextMeshProUGUI feeText;

    public TextMeshProUGUI rewardText;

    public TextMeshProUGUI missingText;

    #region World Button Static Texts
    [Header("Static String")]
    [SerializeField]
    private TextMeshProUGUI bounusText;

    [SerializeField]
    private TextMeshProUGUI entryFeeText;

    [SerializeField]
    private TextMeshProUGUI prizeText;

    [SerializeField]
    private TextMeshProUGUI unlockText;
    #endregion World Button Static Texts
    public Transform cover;

    /// <summary>
    /// Set to true only by SetActive, once the fee and prize panels are shown and the cover is
    /// hidden.
    /// </summary>
    public bool isEnabled;

    /// <summary>
    /// Assigned in Load; every other method here reads it.
    /// </summary>
    WorldModel model;

    public Transform feePanel;

    public Transform prizePanel;

    public Animator bonusAnimator;

    public Transform spawnPosition;
    public UnityEngine.UI.Image prizeImg;
    public UnityEngine.UI.Image feeImg;
    public UnityEngine.UI.Image bonusImg;

    [SerializeField]
	private UnityEngine.UI.Image background,
								 mask;

    /// <summary>
    /// Bonus amounts looked up by world index minus one, so entry 0 belongs to world 1.
    /// </summary>
    public string[] bonusAmount;

	/// <summary>
	/// Remaps the card's 0..1 horizontal screen fraction before it goes to the animator's Blend
	/// parameter.
	/// </summary>
	[SerializeField]
	private AnimationCurve blendCurve = new AnimationCurve();
	
	[SerializeField]
	private Animator wrapperAnimator;
	[SerializeField]
	private WorldUnlockRequirements worldUnlockRequirements;

    [SerializeField]
    private UI.Pagination.PassThroughDragEvents eventPass;

	/// <summary>
	/// Index 0 or below keeps the serialized background. The bonus amount lookup needs worldIndex
	/// from 1 up to bonusAmount.Length.
	/// </summary>
	private void SetBGImage(int worldIndex)
	{
		if (worldIndex > 0)
		{
			// The same sprite goes to the background and to the mask, so the masked area matches
			// the image.
			Sprite w = WelcomeGraphicsConfig.ui.GetSprite("world" + worldIndex);
			background.sprite = w;
			mask.sprite = w;
		}
        // Worlds 1 and 4 and above use the coin bonus icon, world 2 the key badge, and worlds 3
        // and 5 the diamond.
        switch(worldIndex)
        {
            case 1 : bonusImg.sprite = SharedGraphics.shared.GetSprite("coin");
            break;
            case 2 : bonusImg.sprite = SharedGraphics.shared.GetSprite("key_badge");
            break;
            case 3 : bonusImg.sprite = SharedGraphics.shared.GetSprite("diamond");
            break;
            case 5 : bonusImg.sprite = SharedGraphics.shared.GetSprite("diamond");
            break;
            default : bonusImg.sprite = SharedGraphics.shared.GetSprite("coin");
            break;
        }
        ruleText.text=Localization.GetLocalizedNumber(bonusAmount[worldIndex-1]);
	}

    public void Load(WorldModel m, List<GameObject> passTargets){
        model=m;
        SetText();
        SetBGImage(model.index);
        
        
        // The lambda captures m and reads model, both set to the same value above. Each call to
        // Load adds one more listener.
        GetComponent<Button>().onClick.AddListener(()=>
        {
            if (IsWorldPlayable(m, transform))
            {
                // The bundle is stored in preferences before the scene loads, so the gameplay
                // scene reads this world's bundle.
                AssignWorldBundle();
                //Store last selected world
                WorldsManager.Instance.SetLastSelectedWorld(PreferencesConfig.preferences.world);
                if (IsPlayPossible())
                {
                    PreferencesConfig.preferences.world = model.index;
                    // Turns off world changes before the scene switch, so MoveTo in the scroller
                    // stops writing preferences.world.
                    WorldsManager.Instance.SetChangeWorldPossible(false);
                    NotificationCenter.Instance.OnNextSceneTransition();
                    SceneManager.LoadScene("GameplayScene");
                }
                else
                {
                    WelcomeUIReferences.Instance.notEnoughCoinsPanel.Open();
                }
            }
        });
        // Shows the fee and prize panels at once only when SetWorldUnlockRequirements returns
        // false.
        if(!worldUnlockRequirements.SetWorldUnlockRequirements(model))
        {
            SetActive();
        }
       SetEventPass(passTargets);
    }

    /// <summary>
    /// Returns false and shows a floating message when cards are still missing or the player level
    /// is too low. The localized template should contain two 'X' markers, giving three pieces.
    /// </summary>
    bool IsWorldPlayable(WorldModel m, Transform textParent) 
    {
        int missingCount = m.missingCards.Length;
        // A positive value means the player is below the required level. For example, required 5
        // and level 3 give 2. The message shows the required level (5), not the gap.
        int missingLevel = m.requiredLevel - ProfileController.Instance.playerProfile.level;
        bool missingCards = missingCount > 0;
        bool missingRequirements = missingLevel > 0;
        string locRequired = Localization.GetLocalizedString("Shared/reach_COLLECT", string.Empty);
        string[] splitedLoc = locRequired.Split('X');
        if(splitedLoc.Length == 3) {
            // Both missing gives a two-line message: the level goes after piece 0 and the card
            // count after piece 1.
            if(missingCards) {
                if(missingRequirements) {
                    NotificationCenter.Instance.OnFloatingText(spawnPosition, string.Format("{0}<color=yellow>{1}</color> <br>{2}<color=yellow>{3}</color>{4}",
                        splitedLoc[0], Localization.GetLocalizedNumber(Mathf.Abs(m.requiredLevel)), 
                        splitedLoc[1], Localization.GetLocalizedNumber(missingCount), splitedLoc[2]), 90f, 1f);
                   
                }
                else {
                    // Only cards are missing, so a separate "collect" phrase replaces the level
                    // part and the template's tail is kept.
                    NotificationCenter.Instance.OnFloatingText(spawnPosition, string.Format("{0} <color=yellow>{1}</color>{2}", Localization.GetLocalizedString("Shared/colect", string.Empty), Localization.GetLocalizedNumber(missingCount), splitedLoc[2]), 90f, 1f);
                }
                return false;
            } else {
                if(missingRequirements) {
                    NotificationCenter.Instance.OnFloatingText(spawnPosition, string.Format("{0}<color=yellow>{1}</color>!", splitedLoc[0], Localization.GetLocalizedNumber(Mathf.Abs(m.requiredLevel)), 90f), 60f, 1f);
                    return false;
                }
            } 
        } else if(missingCards || missingRequirements) {
           
            NotificationCenter.Instance.OnFloatingText(spawnPosition, locRequired, 90f, 1f);
            return false;
        }
        return true;
    }

	/// <summary>
	/// The card's x position divided by the screen width gives a fraction. For example, x 540 on a
	/// 1080-wide screen gives 0.5, clamped to 0..1 and then shaped by blendCurve.
	/// </summary>
	public void SetVisibilityBlend()
	{
		float worldPercent = transform.position.x / Screen.width;

		worldPercent = Mathf.Clamp01(worldPercent);
		worldPercent = blendCurve.Evaluate(worldPercent);

		wrapperAnimator.SetFloat("Blend", worldPercent);
	}

	public void SetUnlock()
	{
		wrapperAnimator.SetTrigger("Unlock");
        // Only world 1 continues the welcome tutorial.
        if(model.index == 1)
        {
            StartCoroutine(SetTutorial());
        }
	}

    private IEnumerator SetTutorial() {
        // Waits 2.5 seconds, presumably so the unlock animation can play first, then moves the
        // tutorial on and clears the tutorial flag.
        yield return new WaitForSeconds(2.5f);
        NotificationCenter.Instance.OnTutorialSecondClickHere();
        NotificationCenter.Instance.OnGiftTimerEnd();
        ProfileController.Instance.welcomeSceneTutorialActive = false;
   
    }

    void SetText() {
        Localization.SetLocalizedString(nameText, model.nameKey, model.name);
        Sprite tempSpr = null;
        // This icon goes into the rules popup. Its names differ from the bonus icons chosen in
        // SetBGImage.
        switch(model.index)
        {
            case 1 : tempSpr = SharedGraphics.shared.GetSprite("coins"); 
                    break;
            case 2 : tempSpr = SharedGraphics.shared.GetSprite("memo_key"); 
                    break;
            case 3 : tempSpr = SharedGraphics.shared.GetSprite("diamonds"); 
                    break;
            case 5 : tempSpr = SharedGraphics.shared.GetSprite("diamonds"); 
                    break;
            default : tempSpr = SharedGraphics.shared.GetSprite("coins"); 
                    break;
        }
        ruleBtn.onClick.AddListener(() => { PopUp.Instance.Show(model.descriptionKey, tempSpr, delegate(string s) { 
            if(model.descriptionPairsCount > 0){
                // Puts the pair count in place of the " X" placeholder. For example, with 4 pairs,
                // "Find X pairs" becomes "Find 4 pairs". A count of 0 leaves the text as it is.
                s = s.Replace(" X", string.Format(" {0}", model.descriptionPairsCount.ToString() ));
            }
            return s;
        }); });
       
        feeText.text = Localization.GetLocalizedNumber(model.entryFee.amount);
        rewardText.text = Localization.GetLocalizedNumber(model.reward.amount);
        Localization.SetLocalizedString(bounusText, "Shared/bonus", "Bonus", delegate (string s) { return s + ':'; });
        Localization.SetLocalizedString(entryFeeText, "Shared/fee", "Entry fee", delegate (string s) { return s + ':'; });
        Localization.SetLocalizedString(prizeText, "Shared/prize", "Prize", delegate (string s) { return s + ':'; });
        Localization.SetLocalizedString(unlockText, "new_world_unlock", "CONGRATULATIONS! NEW WORLD UNLOCKED!",
            delegate (string s) {
                // The text must contain exactly two '!'. The default splits into
                // "CONGRATULATIONS", " NEW WORLD UNLOCKED" and "". Those pieces are rebuilt so the
                // second line is smaller.
                string[] splited = s.Split('!');
                if(splited.Length == 3) {
                    return string.Format("{0}!<size=60> \n{1}!</size>", splited[0], splited[1]);
                } else {
                    Debug.LogError("new_world_unlock string wrong amount of '!'");
                    return string.Empty;
                }});
    }

    public void SetActive() {
       
        prizePanel.gameObject.SetActive(true);
        feePanel.gameObject.SetActive(true);
        isEnabled = true;
        cover.gameObject.SetActive(false);
        bonusAnimator.SetTrigger("Bonus");
    }

    public string GetBundleName() {
        return model.assetBundle;
    }
    public WorldModel GetModel() {
        return model;
    }

    bool IsPlayPossible()
    {
        // Compares against the entry fee held by WorldsManager, not model.entryFee. Having exactly
        // the fee is enough.
        return ProfileController.Instance.playerProfile.coins >= WorldsManager.Instance.GetWorld(model.index).entryfee;
    }

    public void SetEventPass(List<GameObject> passTargets)
    {
        // Targets must be set before Initialise, which is called next.
        eventPass.Targets = passTargets;
        eventPass.Initialise();
    }

    void AssignWorldBundle(){
        AudioMgr.instance.PlayButtonSting();
        PreferencesConfig.preferences.assetbundle = model.assetBundle;
        Debug.Log("Assigning world bundle: " + PreferencesConfig.preferences.assetbundle);
    }

}
