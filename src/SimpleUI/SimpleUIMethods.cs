/*
 * Null-checked setters and formatting helpers, mostly extension methods, for TextMesh Pro texts,
 * images, game objects and animators. Each setter logs an error and returns, rather than throwing,
 * when its target is null. SetTMProUGUIDarkBlue restyles a text's font material through private
 * helpers: dark blue face, zero dilate, outline and underlay keywords off. ValueToString prints an
 * integer in full, with a K or M suffix, or with a sign and a suffix.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Text.RegularExpressions;
using System.Text;

namespace SimpleUI
{
    public static class SimpleUIMethods 
    {        
        public static Color defaultColor = Color.white;
        public static Color darkBlueColor = new Color(0.18f, 0.302f, 0.49f);

        public static float noStrokeDilate = 0f; 

        public static string RemoveRichText(this string toChange)
        {            
            // The non-greedy pattern removes each <...> tag, so "<b>Hi</b>" becomes "Hi". A lone <
            // with no closing > is kept, and so is a tag that spans a line break, because . does
            // not match a newline. Regex.Replace throws on null input.
            return Regex.Replace(toChange, "\\<.*?\\>", string.Empty); ;
        }

        public static void SetTMProUGUITextSecure(this TextMeshProUGUI textComponent, string textToSet)
        {
            if(textComponent == null)
            {
                Debug.LogError("textComponent is null");
                return;
            }
            textComponent.text = textToSet;
        }

        public static void SetGameObjectActiveSecure(this GameObject gameObject, bool setActive)
        {
            if(gameObject == null)
            {
                Debug.LogError("gameObject is null");
                return;
            }
            gameObject.SetActive(setActive);
        }

        public static void SetTMProUGUIDarkBlue(this TextMeshProUGUI text)
        {            
            // Each helper checks for null on its own, so a null text logs four errors and changes
            // nothing.
            SetTMProUGUITextFaceColor(text, darkBlueColor);
            SetTMProUGUITextFaceDilate(text, noStrokeDilate);
            SetTMProUGUITextOutlineActive(text, false);
            SetTMProUGUITextUnderlayActive(text, false);
        }

        private static void SetTMProUGUITextFaceColor(TextMeshProUGUI text, Color faceColor)
        {
            if(text == null)
            {
                Debug.LogError("text is null");
                return;
            }
            text.fontMaterial.SetColor(ShaderUtilities.ID_FaceColor, faceColor);
        }

        private static void SetTMProUGUITextOutlineColor(TextMeshProUGUI text, Color outlineColor)
        {
            if(text == null)
            {
                Debug.LogError("text is null");
                return;
            }
            text.fontMaterial.SetColor(ShaderUtilities.ID_OutlineColor, outlineColor);        
        }

        private static void SetTMProUGUITextFaceDilate(TextMeshProUGUI text, float thickness)
        {
            if(text == null)
            {
                Debug.LogError("text is null");
                return;
            }              
            text.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, thickness);
        }

        private static void SetTMProUGUITextOutlineThickness(TextMeshProUGUI text, float thickness)
        {
            if(text == null)
            {
                Debug.LogError("text is null");
                return;
            }             
            text.fontMaterial.SetFloat(ShaderUtilities.ID_OutlineWidth, thickness);        
        }

        private static void SetTMProUGUITextUnderlayColor(TextMeshProUGUI text, Color underlayColor)
        {
            if(text == null)
            {
                Debug.LogError("text is null");
                return;
            }                  
            text.fontMaterial.SetColor(ShaderUtilities.ID_UnderlayColor, underlayColor);
        }

        private static void SetTMProUGUITextOutlineActive(TextMeshProUGUI text, bool setActive)
        {
            if(text == null)
            {
                Debug.LogError("text is null");
                return;
            }                   
            if(setActive)
            {
                // Outline and underlay are switched by shader keyword only, so their colour and
                // width values stay on the material while they are disabled.
                text.fontMaterial.EnableKeyword(ShaderUtilities.Keyword_Outline);
            }
            else
            {
                text.fontMaterial.DisableKeyword(ShaderUtilities.Keyword_Outline);
            }
        }

        private static void SetTMProUGUITextUnderlayActive(TextMeshProUGUI text, bool setActive)
        {
            if(text == null)
            {
                Debug.LogError("text is null");
                return;
            }             
            if(setActive)
            {
                text.fontMaterial.EnableKeyword(ShaderUtilities.Keyword_Underlay);
            }
            else
            {
                text.fontMaterial.DisableKeyword(ShaderUtilities.Keyword_Underlay);
            }
        }

        public static void SetImageSpriteSecure(this Image image, Sprite spriteToSet)
        {
            if(image == null)
            {
                Debug.LogError("image is null");
                return;
            }
            image.sprite = spriteToSet;
        }  

        /// <summary>
        /// This is not an extension method, unlike the methods around it, so it must be called as
        /// SimpleUIMethods.SetAnimationSpeedSecure(animator, speed).
        /// </summary>
        public static void SetAnimationSpeedSecure(Animator targetAnimator, float speed)
        {
            if(targetAnimator == null)
            {
                Debug.LogError("cardAnimator is null");
                return;
            }            
            targetAnimator.speed = speed;
        }

        public static string ValueToString(this int value, NumberFormat format)
        {
            // Any enum value not listed here falls through to the full format.
            switch(format)
            {
                case NumberFormat.full:
                    return ValueToFullString(value);
                case NumberFormat.metricPrefix:
                    return ValueToMetricPrefixString(value);
                case NumberFormat.metricPrefixSigned:
                    return ValueToMetricPrefixSignedString(value);
            }
            return ValueToFullString(value);
        }

        /// <summary>
        /// The int is widened to float before printing, so values above 16,777,216 can lose
        /// precision in the last digits.
        /// </summary>
        static string ValueToFullString(float value)
        {
            return value.ToString();
        }

        static string ValueToMetricPrefixString(float value)
        {
            StringBuilder toReturn = new StringBuilder();
            char prefix = ' ';
            float slider = 1f;            
            // Example: 1,234,567 gives slider 10000, Round(123.4567) = 123, and 123/100 = 1.23, so
            // "1.23M". 5,432 gives slider 10, Round(543.2) = 543, so "5.43K". Edge: 999,999 rounds
            // up to "1000K" and does not switch to M. Values below 1000, negatives included, are
            // returned as plain numbers.
            if(value >= 1000000)//Millions
            {
                prefix = 'M';
                slider = 10000f;
            }
            else if(value >= 1000)//Thousands
            {
                prefix = 'K';
                slider = 10f;
            }

            //If values are small, dont covnert to format ex. "530""
            if(slider == 1)
            {
                return value.ToString();
            }
            value = Mathf.Round(value / slider);
            value = value / 100;
            toReturn.Append(value);
            toReturn.Append(prefix);
            return toReturn.ToString();
        }

        static string ValueToMetricPrefixSignedString(float value)
        {
            StringBuilder toReturn = new StringBuilder();
            // Zero gets no sign. The magnitude is formatted separately, so -2500 becomes "-" plus
            // "2.5K".
            if(value > 0)
            {
                toReturn.Append("+");
            }
            else if(value < 0)
            {
                toReturn.Append("-");
            }
            toReturn.Append(ValueToMetricPrefixString(Mathf.Abs(value)));
            return toReturn.ToString();
        }

        public static int GetIntFormString(this string s)
        {
            // A leading x means a strict parse: "x12" gives 12, but "xab" throws from int.Parse.
            // Any other string is parsed leniently and gives 0 on failure, and a lone "x" also
            // gives 0. Null input throws at the Length check.
            if(s.Length > 1 && s[0] == 'x')
            {
                return int.Parse(s.Substring(1));
            }
            else
            {
                int toReturn = 0;
                int.TryParse(s, out toReturn);
                return toReturn;
            }
        }
    }
}
