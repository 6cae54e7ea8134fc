/*
 * Holds references to both players' chosen booster panels and the booster selection panel.
 */
using UnityEngine;

public class BoostersSelectionUI : MonoBehaviour
{
    public ChosenBoostersPanelUI chosenBoostersPanelP1;
    public ChosenBoostersPanelUI chosenBoostersPanelP2;
    public BoosterSelectionPanelUI boosterSelectionPanel;
}
