/*
 * Sizes a horizontally laid-out label, with an optional icon, to the preferred width of its text.
 * Both public setters write the text, show or hide the icon, and then call SetLayout. The layout
 * methods widen the container to fit the text, plus the gap and icon width when an icon is shown.
 * They also zero the x position of both the container and the text while keeping y.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SimpleUI
{
    public class TextNIcon : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI text;
        [SerializeField] private Image icon;
        /// <summary>
        /// Gap added to the container width between the text and the icon. It is used only when an
        /// icon is shown.
        /// </summary>
        [SerializeField] private float iconOffset;

        /// <summary>
        /// Both RectTransforms are looked up lazily on the first layout and reused afterwards.
        /// </summary>
        private RectTransform containerRTransform;
        private RectTransform textRTransform;

        #region Public Methods

        /// <summary>
        /// Hides the icon, so the container shrinks to the text width alone.
        /// </summary>
        public void SetTextNoIcon( string textToSet)
        {
            text.SetTMProUGUITextSecure(textToSet);
            icon.gameObject.SetActive(false);

            SetLayout(false);
        }

        /// <summary>
        /// The text is set before SetLayout, because the layout measures text.text.
        /// </summary>
        public void SetTextNIcon(string textToSet, Sprite spriteToSet)
        {
            text.SetTMProUGUITextSecure(textToSet);
            icon.gameObject.SetActive(true);
            icon.SetImageSpriteSecure(spriteToSet);

            SetLayout(true);
        }

        #endregion

        #region Private Methods

        private void SetLayout(bool withIcon)
        {
            if(withIcon)
            {
                SetLayoutWithIcon();
            }
            else
            {
                SetLayoutNoIcon();
            }
        }

        private void SetLayoutWithIcon()
        {
            // Returns without changing the layout if the text or icon reference is missing.
            if (text == null)
            {
                return;
            }
            if (icon == null)
            {
                return;
            }

            if (containerRTransform == null)
            {
                containerRTransform = GetComponent<RectTransform>();
            }

            if (textRTransform == null)
            {
                textRTransform = text.GetComponent<RectTransform>();
            }

            // Preferred width the current string needs at the label's font settings. Only x is
            // used; heights are left as they are.
            float newTextLength = text.GetPreferredValues(text.text).x;

            // Example: text 120, iconOffset 10, icon rect width 40 gives a container width of 170.
            // The text rect itself stays at 120.
            containerRTransform.sizeDelta = new Vector2(newTextLength + iconOffset + icon.GetComponent<RectTransform>().rect.width,
                                                        containerRTransform.sizeDelta.y);
            // Resets x to 0 and keeps the current y.
            containerRTransform.localPosition = new Vector3(0f, transform.localPosition.y);
            textRTransform.sizeDelta = new Vector2(newTextLength,
                                                   textRTransform.sizeDelta.y);
            // Pins the text's anchored x to 0, so it starts at the anchor, with the icon room left
            // in the container.
            textRTransform.anchoredPosition = new Vector3(0f, text.transform.localPosition.y);
        }

        private void SetLayoutNoIcon()
        {
            if (text == null)
            {
                return;
            }

            if (containerRTransform == null)
            {
                containerRTransform = GetComponent<RectTransform>();
            }

            if (textRTransform == null)
            {
                textRTransform = text.GetComponent<RectTransform>();
            }

            // Same measurement as the icon case, but the container width equals the text width
            // exactly.
            float newTextLength = text.GetPreferredValues(text.text).x;

            containerRTransform.sizeDelta = new Vector2(newTextLength,
                                                        containerRTransform.sizeDelta.y);
            containerRTransform.localPosition = new Vector3(0f, transform.localPosition.y);
            textRTransform.sizeDelta = new Vector2(newTextLength,
                                                   textRTransform.sizeDelta.y);
            textRTransform.anchoredPosition = new Vector3(0f, text.transform.localPosition.y);
        }

        #endregion
    }
}
