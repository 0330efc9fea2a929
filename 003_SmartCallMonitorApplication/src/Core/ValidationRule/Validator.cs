namespace SmartCallMonitorApplication.Core.ValidationRule
{
    /// <summary>
    /// Available validators.
    /// </summary>
    public enum Validator
    {
        /// <summary>
        /// The e mail adress validator.
        /// </summary>
        EmailAdressValidator, 

        /// <summary>
        /// The empty text validator.
        /// </summary>
        EmptyTextValidator, 

        /// <summary>
        /// The telephone number validator.
        /// </summary>
        TelephoneNumberValidator, 

        /// <summary>
        /// The number validator.
        /// </summary>
        NumberValidator, 
    }
}
