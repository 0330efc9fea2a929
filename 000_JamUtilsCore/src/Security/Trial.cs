namespace Jam.Security
{
    /// <summary>
    /// The trial period of the product, kept by the licensing layer. No licensing layer is present
    /// in this build, so there is no trial: <see cref="Instance"/> is null.
    /// </summary>
    public class Trial
    {
        /// <summary>
        /// Creates the instance; only the licensing layer would.
        /// </summary>
        private Trial()
        {
        }

        /// <summary>
        /// The running trial, or null when there is none; always null without a licensing layer.
        /// </summary>
        public static Trial Instance
        {
            get { return null; }
        }

        /// <summary>
        /// Days left in the trial.
        /// </summary>
        public int DaysLeft { get; private set; }
    }
}
