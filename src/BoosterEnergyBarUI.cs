/*
 * Shows one side's booster energy as a segmented bar with a numeric level. InitEnergyBar stores
 * the maximum and the segment size and lays out the separators. SetCurrentEnergyAmount must run
 * before UpdateEnergyBarInstant or UpdateEnergyBarDynamic, because both redraw from the stored
 * amount. The bar callback derives the segment level, the full-bar lightning and the isFull
 * animator flag, and each EnergyBallDestroyed notification plays the EnergyReceived trigger.
 */
using UnityEngine;
using TMPro;

public class BoosterEnergyBarUI : MonoBehaviour
{
    [SerializeField] private ProgressBarUI energyBar;
    [SerializeField] private TextMeshProUGUI energyLevel;

    [SerializeField] private Animator barAnimator;
    [SerializeField] private GameObject Lightning;
    [SerializeField] private GameObject segmentSeparator;
    [SerializeField] private Transform separatorsParent;

    /// <summary>
    /// This is the last level shown. It starts at 0 and is compared with each new level to detect
    /// that a segment boundary was crossed.
    /// </summary>
    private int currentLevel;
    private int currentEnergyAmount;
    private int maxEnergyAmount;
    private int segmentEnergyAmount;

    public int CurrentEnergyAmount { get { return currentEnergyAmount; } private set { currentEnergyAmount = value; } }

    private void Start()
    {
        NotificationCenter.Instance.EnergyBallDestroyed += PlayBoosterBarAnimation;
    }

    private void OnDestroy()
    {
        NotificationCenter.Instance.EnergyBallDestroyed -= PlayBoosterBarAnimation;
    }

    public void InitEnergyBar(int maxAmount, int segmentAmount)
    {
        SetMaxEnergyAmount(maxAmount);
        SetSegmentEnergyAmount(segmentAmount);
        // The separator count is the whole number of segments, e.g. a maximum of 100 with 25 per
        // segment gives 4.
        SetSegmentSeparators(maxAmount / segmentAmount);
    }

    public void SetCurrentEnergyAmount(int amount)
    {
        CurrentEnergyAmount = amount;
    }

    public void SetMaxEnergyAmount(int maxAmount)
    {
        maxEnergyAmount = maxAmount;
    }

    public void SetSegmentEnergyAmount(int segmentAmount)
    {
        segmentEnergyAmount = segmentAmount;
    }

    public void UpdateEnergyBarInstant()
    {
        SetEnergyBarInstant(currentEnergyAmount);
    }

    public void UpdateEnergyBarDynamic()
    {
        SetEnergyBarDyanmic(currentEnergyAmount);
    }

    private void SetEnergyBarInstant(int actualValue)
    {
        energyBar.SetProgressBarInstant(actualValue, maxEnergyAmount, value =>
        {
            // The callback value is scaled back to energy and then divided by the segment size,
            // e.g. 0.6 of 100 is 60, and 60 / 25 gives level 2.
            int level = (int)(value * maxEnergyAmount) / segmentEnergyAmount;
            SetEnergyLevel(level);
            Lightning.gameObject.SetActive(value >= 1);
            barAnimator.SetBool("isFull", value>=1);
        });
    }

    private void SetEnergyBarDyanmic(int actualValue)
    {
        energyBar.SetProgressBarDynamic(actualValue, maxEnergyAmount, value =>
        {
            int level = (int)(value * maxEnergyAmount) / segmentEnergyAmount;
            SetEnergyLevel(level);
            Lightning.gameObject.SetActive(value >= 1);
            barAnimator.SetBool("isFull", value >= 1);
        });
    }

    public void SetEnergyLevel(int level)
    {
        // The trigger and sound fire only when the level rises. An equal or lower level just
        // updates the text.
        if (level > currentLevel)
        {
            barAnimator.SetTrigger("SegmentFilled");
            AudioMgr.instance.PlayBoosterEnergyBarSegment();
        }

        energyLevel.text = level.ToString();
        currentLevel = level;
    }

    private void SetSegmentSeparators(int segments)
    {
        // The width is converted to world units with the parent's x scale, because the separators
        // below are placed by world position.
        float width = separatorsParent.GetComponent<RectTransform>().rect.width * separatorsParent.lossyScale.x;
        float pos = width / segments;
        // Starting at 1 yields segments minus one separators on the inner boundaries, e.g. 4
        // segments over 400 units put them at +100, +200 and +300 from the parent's position.
        for (int i = 1; i < segments; i++)
        {
            var separator = Instantiate(segmentSeparator, separatorsParent);
            separator.GetComponent<RectTransform>().sizeDelta = new Vector2(separator.GetComponent<RectTransform>().sizeDelta.x, separatorsParent.GetComponent<RectTransform>().sizeDelta.y);
            separator.transform.position = new Vector3(separatorsParent.transform.position.x + pos * i, separatorsParent.transform.position.y, separatorsParent.transform.position.z);
        }
    }

    private void PlayBoosterBarAnimation()
    {
        barAnimator.SetTrigger("EnergyReceived");
    }
}
