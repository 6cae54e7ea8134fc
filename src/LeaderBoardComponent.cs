/*
 * Fills one leaderboard row: the name, localized XP and position numbers, a yellow or white
 * background for highlighting, and a medal icon for the top three ranks.
 */
using TMPro;
using UnityEngine.UI;
using UnityEngine;

public class LeaderBoardComponent : MonoBehaviour
{
	public TextMeshProUGUI namePanel;
    public TextMeshProUGUI xpPanel;
    public TextMeshProUGUI positionPanel;
    public Image img;
    public Image icon;

    public void SetName(string name)
    {
        namePanel.text = name;
    }
    public void SetXP(int xp)
    {
        xpPanel.text = Localization.GetLocalizedNumber(xp);
    }
    public void SetPosition(int position)
    {
        positionPanel.text = Localization.GetLocalizedNumber(position);
    }
    public void Hightlight()
	{
        img.color = Color.yellow;
	}

	public void UnHightlight()
	{
		img.color = Color.white;
    }

    public void SetRank(int rank)
    {
		// Ranks 1 to 3 show their medal sprite; any other value, including 0 or negatives, hides
		// the icon.
		switch (rank)
		{
            case 1:
				icon.enabled = true;
				icon.sprite = SharedGraphics.shared.GetSprite("medal_01");
                break;
            case 2:
                icon.enabled = true;
				icon.sprite = SharedGraphics.shared.GetSprite("medal_02");
                break;
            case 3:
                icon.enabled = true;
				icon.sprite = SharedGraphics.shared.GetSprite("medal_03");
                break;
			default:
				icon.enabled = false;
				break;
		}
	}
}
