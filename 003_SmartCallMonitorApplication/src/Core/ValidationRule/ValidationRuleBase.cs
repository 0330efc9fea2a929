/*
 * Validates values against one of four fixed regular expressions chosen by a Validator value:
 * e-mail address, non-blank text, telephone number, or plain non-negative integer. Setting
 * ValidatorRegEx builds the Regex once and caches it in m_Regex, and Validate matches the value's
 * text against it. The static ViewModelValidate builds a new Regex on every call, for checks
 * outside a binding.
 */
#region Using Directives

using System.Text.RegularExpressions; // Necessary for Regex class
using System.Windows.Controls; // Necessary for ValidationRule class
using System.Globalization; // Necessary for CultureInfo

#endregion

namespace SmartCallMonitorApplication.Core.ValidationRule
{
   public class ValidationRuleBase : System.Windows.Controls.ValidationRule
   {
      #region Constant

      private const string cEmailAdressRegEx = "^[a-zA-Z][\\w\\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\\w\\.-]*[a-zA-Z0-9]\\.[a-zA-Z][a-zA-Z\\.]*[a-zA-Z]$";
      /// <summary>
      /// The negative lookahead rejects text that is empty or only whitespace, while "  a" passes.
      /// </summary>
      private const string cEmptyTextRegEx = "^(?!\\s*$).+";
      private const string cTelephoneNumberRegEx = "1?\\s*\\W?\\s*([2-9][0-8][0-9])\\s*\\W?\\s*([2-9][0-9]{2})\\s*\\W?\\s*([0-9]{4})(\\se?x?t?(\\d*))?";
      /// <summary>
      /// Accepts 0 or digits that do not start with 0: "0" and "42" pass, while "042" and "-1"
      /// fail.
      /// </summary>
      private const string cNumberRegEx = "^(0|[1-9][0-9]*)$";
      #endregion

      #region Properties

      public Validator ValidatorRegEx
      {
         set { m_Regex = SelectValidatorRegEx( value ); }
      }

      #endregion

      #region Member

      Regex m_Regex;

      #endregion

      #region Methods

      private static Regex SelectValidatorRegEx( Validator pValue )
      {
         switch( pValue )
         {
            case Validator.EmailAdressValidator:
               return new Regex( cEmailAdressRegEx, RegexOptions.IgnoreCase );
            case Validator.EmptyTextValidator:
               return new Regex( cEmptyTextRegEx, RegexOptions.Singleline );
            case Validator.TelephoneNumberValidator:
               return new Regex( cTelephoneNumberRegEx, RegexOptions.Singleline );
            case Validator.NumberValidator:
               return new Regex( cNumberRegEx, RegexOptions.Singleline );
         }
         // A Validator value outside these four cases gives null, and calling Match on that null
         // Regex then throws.
         return null;
      }

      public static bool ViewModelValidate( object pValue, Validator pValidator )
      {  
         // A null value is rejected before any pattern is built.
         return ( pValue != null && SelectValidatorRegEx( pValidator ).Match( pValue.ToString() ).Success );
      }

      #endregion

      #region Overrides ValidationRule

      public override ValidationResult Validate( object pValue, CultureInfo pCultureInfo )
      {
         // m_Regex stays null until ValidatorRegEx is assigned, so that setter has to run first
         // (for example from XAML) or this match throws.
         if( pValue == null || m_Regex.Match( pValue.ToString() ).Success == false )
         {
            return new ValidationResult( false, "The value isn't valid" );
         }
         else
         {
            return new ValidationResult( true, null );
         }
      }
      #endregion
   }
}
