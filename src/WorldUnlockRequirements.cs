/*
 * Shows what a world still needs to unlock: a player level, a number of cards, or both.
 * SetWorldUnlockRequirements reads the world's data and the player's world progress through
 * WorldsManager. When neither requirement applies, it hides this whole object and returns false.
 * Otherwise it shows and fills only the panels that apply and returns true.
 */
using SimpleUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WorldUnlockRequirements : MonoBehaviour
{
    [SerializeField] private GameObject requiredCardsPanel;
    [SerializeField] private GameObject requiredLevelPanel;

    [SerializeField] private Image[] cards;

    [SerializeField] private TextMeshProUGUI requiredCardsText;
    [SerializeField] private TextMeshProUGUI requiredCardsDescriptionText;

    [SerializeField] private TextMeshProUGUI requiredLevelText;
    [SerializeField] private TextMeshProUGUI requiredLevelDescriptionText;

    public bool SetWorldUnlockRequirements(WorldModel model)
    {
        // GetWorld returns the last world entry when the id is not found, so this never yields
        // null.
        var dataResult = WorldsManager.Instance.GetWorld(model.index);

        // The level panel applies while the player is below the requirement: level 4 against a
        // required 5 shows it.
        bool setActiveRequiredPanel = ProfileConfig.userProfile.level < dataResult.requiredLevel;
        int cardsAmount = 0;

        // When the player has no progress entries, cardsAmount stays 0, so only the level can make
        // the requirements show.
        if (ProfileConfig.userProfile.world.Length > 0)
        {
            // A world with an id beyond the last progress entry needs its full card count.
            // Example: last entry id 3 and world id 5 give dataResult.cards.
            if (dataResult.id > ProfileConfig.userProfile.world[ProfileConfig.userProfile.world.Length - 1].id)
            {
                //get required total cards amount
                cardsAmount = dataResult.cards;
            }
            else
            {
                // For earlier worlds the count is how many required cards the matching progress
                // entry still lists. When no entry matches, it falls back to the full count.
                var worldResponse = WorldsManager.Instance.GetWorldResponse(dataResult.id);

                if (worldResponse == null)
                {
                    cardsAmount = dataResult.cards;
                }
                else
                {
                    cardsAmount = worldResponse.requiredCards.Length;
                }
            }
        }


        bool setActiveRequiredCardsPanel = cardsAmount > 0;

        bool activateWorldRequirement = (setActiveRequiredPanel || setActiveRequiredCardsPanel);

        if (!activateWorldRequirement)
        {
            gameObject.SetActive(false);
            return false;
        }
        else
        {
            gameObject.SetActive(true);
        }

        SetRequiredLevelActive(setActiveRequiredPanel);

        if (setActiveRequiredPanel)
        {
            SetRequiredLevelText(dataResult.requiredLevel.ToString());
            Localization.SetLocalizedString(requiredLevelDescriptionText, "Shared/reach", "REACH");
        }

        SetRequiredCardsActive(setActiveRequiredCardsPanel);

        if (setActiveRequiredCardsPanel)
        {
            SetRequiredCardsText(cardsAmount.ToString());

            Localization.SetLocalizedString(requiredCardsDescriptionText, "Shared/colect", "COLLECT");

            // Every card image gets the same sprite, looked up by this world's card-background
            // name.
            var sprite = WelcomeGraphicsConfig.shop.GetSprite(WorldsManager.Instance.GetWorldCardBackgroundName(model.index));
            SetCards(sprite);
        }

        return true;
    }

    private void SetRequiredCardsActive(bool setActive)
    {
        SimpleUIMethods.SetGameObjectActiveSecure(requiredCardsPanel, setActive);
    }

    private void SetRequiredLevelActive(bool setActive)
    {
        SimpleUIMethods.SetGameObjectActiveSecure(requiredLevelPanel, setActive);
    }

    private void SetRequiredCardsText(string cardsAmount)
    {
        SimpleUIMethods.SetTMProUGUITextSecure(requiredCardsText, cardsAmount);
    }

    private void SetRequiredLevelText(string level)
    {
        SimpleUIMethods.SetTMProUGUITextSecure(requiredLevelText, level);
    }

    private void SetCards(Sprite rewers)
    {
        for (int i = 0; i < cards.Length; i++)
        {
            cards[i].sprite = rewers;
        }
    }
}
