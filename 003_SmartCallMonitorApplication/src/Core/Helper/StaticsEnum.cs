namespace SmartCallMonitorApplication.Core.Helper
{
    using System;

    /// <summary>
    ///     This class contains all used enums in this application.
    ///     This class can be used to access the enums for both C# and XAML
    /// </summary>
    public static class StaticsEnum
    {
        /// <summary>
        ///     Enum for handles the EditableState
        /// </summary>
        public enum EditableState
        {
            /// <summary>
            /// Member name is spelled "Cancle", and references elsewhere use that spelling.
            /// </summary>
            Cancle,
            Edit
        }

    }
}
