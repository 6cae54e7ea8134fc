/*
 * Runs the in-game chat: a panel of preset emoji and text options built from the player profile,
 * and speech bubbles for both players. A chosen option goes out through NotificationCenter.
 * Incoming ChatMessageEvent messages are shown by RevealMessage in the local or opponent bubble,
 * depending on the sender id. Emoji messages are told apart from text by a ".png" suffix added on
 * sending.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChatUI : MonoBehaviour
{
    public Transform textPrefab;
    public Transform emojiPrefab;

    ScrollRect rect;

	// Use this for initialization
	void Start ()
    {
        // Option panels are built only after the chat graphics are reported loaded, because emoji
        // sprites come from them.
        NotificationCenter.Instance.ChatGraphicsLoadedEvent += Initialize;
        NotificationCenter.Instance.ChatMessageEvent += RevealMessage;
	}

        /// <summary>
        /// Unsubscribes so the singleton's events no longer reach a destroyed object.
        /// </summary>
        private void OnDestroy()
        {
            NotificationCenter.Instance.ChatGraphicsLoadedEvent -= Initialize;
            NotificationCenter.Instance.ChatMessageEvent -= RevealMessage;
        }

        public Transform textPanel;
        public Transform emojiPanel;

        public ScrollRect textScroll;
        public ScrollRect emojiScroll;

        public Transform chatPanel;

        bool shown = false;

        /// <summary>
        /// Toggles the option panel and blocks the booster panel while the chat is open.
        /// </summary>
        public void Show()
        {
            if (shown)
            {
                chatPanel.gameObject.SetActive(false);

				GameplayUIReferences.Instance.boosterPanelUI.SetBlockedByChat(false);

				shown = false;
            }
            else
            {
                chatPanel.gameObject.SetActive(true);

				GameplayUIReferences.Instance.boosterPanelUI.SetBlockedByChat(true);

				shown = true;
            }
        }

        public void Initialize()
    {
        PopulateEmojiPanel();
        PopulateTextPanel();
    }

    public Transform p1Bubble;
    public Transform p2Bubble;

    public TextMeshProUGUI p1Text;
    public TextMeshProUGUI p2Text;

    public Transform p1Img;
    public Transform p2Img;

    void PopulateEmojiPanel()
    {
        // Emoji names come from the profile's chat configuration; one button is created per entry.
        string[] emojis = ProfileController.Instance.playerProfile.chat.image;

        int count = emojis.Length;

        for (int i = 0; i < count; i++)
        {
            string emoji = emojis[i];

            Transform t = Instantiate<Transform>(emojiPrefab, emojiPanel);

            t.GetComponent<EmojiComponent>().SetImage(emoji);

            // The ".png" suffix is what RevealMessage uses to treat the message as an image.
            t.GetComponent<Button>().onClick.AddListener(() => { OnOptionClick(emoji + ".png"); });
        }
    }

    /// <summary>
    /// Text options store a key; ChatDictionary.GetText turns it into the sent message.
    /// </summary>
    void PopulateTextPanel()
    {
        string[] text = ProfileController.Instance.playerProfile.chat.text;

        int count = text.Length;

        for (int i = 0; i < count; i++)
        {
            string t = text[i];

            Transform tr = Instantiate<Transform>(textPrefab, textPanel);

            tr.GetComponent<ChatTextComponent>().SetText(ChatDictionary.GetText(t));

            // The resolved text is sent, and the receiver localizes it again in RevealMessage.
            tr.GetComponent<Button>().onClick.AddListener(() => { OnOptionClick(ChatDictionary.GetText(t)); });
        }
    }

    public void OnOptionClick(string text)
    {
        Debug.Log(text);

        // The sender ID is p1ID, which RevealMessage compares the incoming id with.
        NotificationCenter.Instance.OnSendChatMessage(ServerConnectionConfig.p1ID,text);

        // Sending closes the option panel through the toggle.
        Show();
    }

    public void RevealMessage(string id, string text)
    {
        Debug.Log("Revealing message");
        // A message containing ".png" anywhere counts as an emoji. The part before the first '.'
        // is the atlas sprite name.
        if (text.Contains(".png"))
        {
            if (ServerConnectionConfig.p1ID == id)
            {
                Debug.Log("I sent icon");
                p1Bubble.gameObject.SetActive(true);
                p1Img.gameObject.SetActive(true);

                p1Bubble.GetComponent<Animator>().SetTrigger("Reveal");

                //Load Chat Image
                Sprite sprite = null;
                Debug.Log("Loaded chat: " + text.Split('.')[0]);
                sprite = GameplayGraphicsConfig.chatAtlas.GetSprite(text.Split('.')[0]);

                p1Img.GetComponent<Image>().sprite = sprite;

                p1Img.GetComponent<Image>().preserveAspect = true;

                // The text is cleared so an earlier text message does not show beside the image.
                p1Text.text = string.Empty;
            }
            else
            {
                Debug.Log("Opponent sent icon");

                p2Bubble.gameObject.SetActive(true);
                p2Img.gameObject.SetActive(true);

                p2Bubble.GetComponent<Animator>().SetTrigger("Reveal");

                //Load Chat Image
                Sprite sprite = null;

                string str = text.Split('.')[0];

                // Analytics are sent only for messages from the opponent, never for the player's
                // own.
                AnalyticsEvent.EmoteReceived(str);

                Debug.Log("Loaded chat: " + str);
                sprite = GameplayGraphicsConfig.chatAtlas.GetSprite(text.Split('.')[0]);

                p2Img.GetComponent<Image>().sprite = sprite;

                p2Img.GetComponent<Image>().preserveAspect = true;

                p2Text.text = string.Empty;
            }
        }
        else
        {
            if (ServerConnectionConfig.p1ID == id)
            {
                Debug.Log("I sent text");
                // The image is hidden so the bubble shows only the localized text.
                p1Img.gameObject.SetActive(false);
                p1Bubble.gameObject.SetActive(true);
                p1Bubble.GetComponent<Animator>().SetTrigger("Reveal");

                p1Text.text = Localization.GetLocalizedString(text, string.Empty);
            }
            else
            {
                Debug.Log("Opponent sent text");
                p2Img.gameObject.SetActive(false);
                p2Bubble.gameObject.SetActive(true);
                p2Bubble.GetComponent<Animator>().SetTrigger("Reveal");

                p2Text.text = Localization.GetLocalizedString(text, string.Empty);

                AnalyticsEvent.ChatMessageReceived(text);
            }

            Debug.Log("pop2");
        }
    }
}
