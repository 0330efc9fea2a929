using System;

namespace Jam.Security
{
    /// <summary>
    /// Access to the licensing layer that protects the product. No licensing layer is present in
    /// this build: it reports itself unavailable, holds no customer id and no key, and shows no dialog.
    /// </summary>
    public class Armadillo
    {
        /// <summary>
        /// The one instance.
        /// </summary>
        private static readonly Armadillo m_Instance = new Armadillo();

        /// <summary>
        /// Creates the instance.
        /// </summary>
        private Armadillo()
        {
        }

        /// <summary>
        /// Raised when the licence key has changed; never raised without a licensing layer.
        /// </summary>
        public event EventHandler KeyChanged;

        /// <summary>
        /// The one instance.
        /// </summary>
        public static Armadillo Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// Whether the licensing layer is present; false in this build.
        /// </summary>
        /// <returns>False.</returns>
        public bool IsAvailable()
        {
            return false;
        }

        /// <summary>
        /// The customer id embedded in the licence; empty without a licensing layer.
        /// </summary>
        /// <returns>An empty string.</returns>
        public string EmbeddedUserIDAsString()
        {
            return String.Empty;
        }

        /// <summary>
        /// The installation key; empty without a licensing layer.
        /// </summary>
        /// <returns>An empty string.</returns>
        public string ProductKey()
        {
            return String.Empty;
        }

        /// <summary>
        /// Shows the licensing layer's dialog for entering a new key. Without a licensing layer
        /// nothing is shown and no key is entered.
        /// </summary>
        /// <returns>False: no key was entered.</returns>
        public bool QuerySerialDialog()
        {
            return false;
        }
    }
}
