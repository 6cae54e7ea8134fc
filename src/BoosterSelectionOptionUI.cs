/*
 * Shows one selectable booster type: it keeps the type, shows its localized name, icon and a count
 * badge, and wires the button to a sound plus the given callback.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BoosterSelectionOptionUI: MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI boosterName;
    [SerializeField]
    private TextMeshProUGUI boosterAmount;
    [SerializeField]
    private Image boosterIcon;
    [SerializeField]
    private Image boosterBadge;
    [SerializeField]
    private Button boosterButton;
    private BoosterType type;

    public BoosterType Type { get { return type; } }

    public void SetBoosterSelectionOption(BoosterType type, string name, Sprite boosterSprite, int amount, UnityAction onClick)
    {
        this.type = type;
        boosterName.text = Localization.GetLocalizedString(name, name);
        boosterIcon.sprite = boosterSprite;
        SetBoosterAmount(amount);

        // Old listeners are removed first, so setting the option up again replaces the click
        // action instead of adding a second one.
        boosterButton.RemoveAllOnClickListeners();
        if (onClick != null)
        {
            boosterButton.onClick.AddListener(delegate {
                AudioMgr.instance.PlayButtonSting();
                onClick();
            });
        }
    }

    public void SetBoosterAmount(int amount)
    {
        // A positive amount shows the number on one badge; zero or a negative amount shows a
        // larger "+" on another badge.
        if (amount > 0)
        {
            boosterBadge.sprite = GameplayGraphicsConfig.ui.GetSprite("magenta_bg_base");
            boosterAmount.fontSize = 48;
            boosterAmount.text = Localization.GetLocalizedNumber(amount);
        }
        else
        {
            boosterBadge.sprite = GameplayGraphicsConfig.ui.GetSprite("green_bg_base");
            boosterAmount.fontSize = 80;
            boosterAmount.text = "+";
        }
    }

}
