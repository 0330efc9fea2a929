using System;
using SmartCallMonitorApplication.GUI.SettingsDialog;

namespace SmartCallMonitorApplication.Core.ValidationRule {
    public class ViewModelValidation {
        #region Static Methods

        /// <summary>
        /// Validates if a Text is empty
        /// </summary>
        /// <param name="pValidatedValue">Text to Validate</param>
        /// <returns>String</returns>
        public static String ValidateEmptyText(String pValidatedValue)
        {
            if (!ValidationRuleBase.ViewModelValidate(pValidatedValue, Validator.EmptyTextValidator))
            {
                return SettingsResources.SendMailPlugInSetting_this_EmptyText;
            }

            return null;
        }

        public static String ValidateNumbert(String pValidatedValue)
        {
            if (ValidationRuleBase.ViewModelValidate(pValidatedValue, Validator.NumberValidator))
            {
                return null;
            }

            return SettingsResources.ViewModelValidation_ValidateNumbert_IsntNumber;
        }

        public static String ValidateTelephoneNumber(String pValidatedValue)
        {
            String result = ValidateEmptyText(pValidatedValue);

            if (result != null)
            {
                return result;
            }

            if (ValidationRuleBase.ViewModelValidate(pValidatedValue, Validator.TelephoneNumberValidator))
            {
                return null;
            }

            return SettingsResources.ApplicationSettingsPlugInSetting_this_InvalidTelephoneNumber;
        }

        public static String ValidateNumberInRange(String pValidateValue, Int32 pMin, Int32 pMax)
        {
            String validationResult = ValidateEmptyText(pValidateValue);

            if (validationResult != null)
            {
                return validationResult;
            }

            validationResult = ValidateNumbert(pValidateValue);

            if (validationResult != null)
            {
                return validationResult;
            }

            Int32 parsedValue;
            if (Int32.TryParse(pValidateValue, out parsedValue) && MinimumMaximumValidationRule.ViewModelValidate(parsedValue, pMin, pMax))
            {
                return null;
            }

            return String.Format("Number value must not be less than {0} or greater than {1}.", pMin, pMax);
        }

        public static String ValidateEMailAdress(String pValidateValue)
        {
            String validationResult = ValidateEmptyText(pValidateValue);

            if (validationResult != null)
            {
                return validationResult;
            }

            if (ValidationRuleBase.ViewModelValidate(pValidateValue, Validator.EmailAdressValidator))
            {
                return null;
            }

            return SettingsResources.SendMailPlugInSetting_this_UnValidEMailAdress;
        }
        #endregion
    }
}
