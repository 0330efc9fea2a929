/*
 * Validates WPF binding input as an int within the inclusive range Min to Max. Validate converts
 * the value's text to an int and hands the bounds check to ViewModelValidate, which view models
 * can also call directly. Text that cannot be read as an int gives an invalid result rather than
 * an exception.
 */
#region Using Directives

using System.Globalization; // Necessary for use CultureInfo class
using System.Windows.Controls; // Necessary for use ValidationRule class

#endregion

namespace SmartCallMonitorApplication.Core.ValidationRule
{
   public class MinimumMaximumValidationRule : System.Windows.Controls.ValidationRule
   {
      #region Properties

      public int Min
      {
         get; set;
      }

      public int Max
      {
         get; set;
      }

      #endregion

      #region Methods

      /// <summary>
      /// Both bounds are inclusive: with Min 1 and Max 10, the values 1 and 10 pass and 11 fails.
      /// If pMin is greater than pMax, no value passes.
      /// </summary>
      public static bool ViewModelValidate( int pValue, int pMin, int pMax )
      {
         return ( ( pValue >= pMin ) && ( pValue <= pMax ) );
      }

      #endregion

      #region Implements ValidationRule

      public override ValidationResult Validate( object pValue, CultureInfo pCultureInfo )
      {
         ValidationResult validationResult;

         // Overflow beyond the int range and text that is not a number are caught and reported
         // as invalid.
         try
         {
            // A null value counts as valid, so an unset source passes this rule.
            if( pValue == null )
            {
               validationResult = new ValidationResult( true, null );
            }
            else if( ( ViewModelValidate( int.Parse( pValue.ToString() ), Min, Max ) ) == false )
            {
               validationResult = new ValidationResult( false, "The value is not valid." );
            }
            else
            {
               validationResult = new ValidationResult( true, null );
            }
         }
         catch( System.FormatException )
         {
            validationResult = new ValidationResult( false, "The value is not valid." );
         }
         catch( System.OverflowException )
         {
            validationResult = new ValidationResult( false, "The value is not valid." );
         }
         return validationResult;
      }

      #endregion
   }
}
