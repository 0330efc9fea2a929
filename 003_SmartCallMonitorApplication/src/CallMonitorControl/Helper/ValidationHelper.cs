/*
 * Input-checking utilities for the user interface: testing whether a pressed key is a digit or
 * Backspace, stripping non-digits from text and removing HTML tags by pattern.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Text;

namespace SmartCallMonitorApplication.CallMonitorControl.Helper
{
    public static class ValidationHelper
    {
        public static bool NumberEntered(Keys pKeyEntered)
        {
            bool aNumber = true;

            // Accepts top-row digits, keypad digits and Backspace; anything else, including a key
            // combined with modifier flags, yields false.
            if ((pKeyEntered < Keys.D0 || pKeyEntered > Keys.D9) && (pKeyEntered < Keys.NumPad0 || pKeyEntered > Keys.NumPad9) && (pKeyEntered != Keys.Back))
                aNumber = false;

            return aNumber;
        }

        /// <summary>
        /// Returns a string containing digits only.
        /// </summary>
        public static string GetDigitsOnly(string pStringToParse)
        {
            int outParam = -10;
            // Text that int.TryParse accepts, such as "-12" or " 42 ", is returned unchanged with
            // its sign or spaces.
            if (true == int.TryParse(pStringToParse, out outParam))
            {
                return pStringToParse;
            }

            //check for null or empty string input.
            if (string.IsNullOrEmpty(pStringToParse))
            {
                return string.Empty;
            }

            StringBuilder strBuilder = new StringBuilder();
            // Keeps every character Char.IsNumber accepts, so "+49 (30) 123" becomes "4930123".
            for (int iter = 0; iter < pStringToParse.Length; iter++)
            {
                if (true == Char.IsNumber(pStringToParse[iter]))
                {
                    strBuilder.Append(pStringToParse[iter]);
                }
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// Replaces string containing html tags.
        /// </summary>
        public static string RemoveHtmlTags(string pStringToRelpace)
        {
            // The lazy pattern removes each tag separately, so "<b>Hi</b>" becomes "Hi"; because
            // the dot skips line breaks, a tag spanning lines stays.
            return Regex.Replace(pStringToRelpace,
                     "<.*?>", string.Empty);
        }
    }
}
