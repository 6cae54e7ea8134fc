/*
 * Shows one booster's count and icon, greying the icon when the count is zero, and optionally the
 * background too. It also hands a list of drag-event targets to its pass-through component.
 */
using System.Collections.Generic;
using TMPro;
using UI.Pagination;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class CollectionBoosterUI : MonoBehaviour
{
    public bool greyBackground = false;
    public Material greyMaterial;
    
    [SerializeField]
    private TextMeshProUGUI amountText;
    [SerializeField]
    private Image boosterImage;
    [SerializeField]
    private Image background;
    [SerializeField]
    private PassThroughDragEvents eventPass;

    private float xSize = 40;
	
    public void UpdateVisuals(BoosterDataResult boosterData)
    {
        string amount = Localization.GetLocalizedNumber(boosterData.amount);

        // The x is drawn at xSize (40) through a TextMeshPro rich-text size tag, followed by the
        // localized amount.
        this.amountText.text = $"<size={this.xSize}>x</size>{amount}";

        // The sprite name capitalises the first letter of the type, so type "bomb" gives
        // "shopBomb". An empty type string throws on type[0].
        var spriteName = $"shop{char.ToUpper(boosterData.type[0])}{boosterData.type.Substring(1)}";

        this.boosterImage.sprite = WelcomeGraphicsConfig.shop.GetSprite(spriteName);
        // A null material restores default rendering, so only a zero amount gets the grey
        // material. When greyBackground is set, the background copies whichever material was
        // chosen.
        this.boosterImage.material = boosterData.amount != 0 ? null : this.greyMaterial;
        
        if (greyBackground)
            this.background.material = this.boosterImage.material;
    }

    public void SetEventPass(List<GameObject> passTargets)
    {
        this.eventPass.Targets = passTargets;
        this.eventPass.Initialise();
    }
}
