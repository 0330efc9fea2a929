namespace Jam.UI.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// Overridden version of the check box that can toggle between checked, unchecked and indeterminate states.
    /// </summary>
    public class ThreeStateCheckBox : CheckBox
    {
        /// <summary>Initializes a new instance of the <see cref="ThreeStateCheckBox"/> class. 
        /// Initializes a new instance of the <see cref="ThreeStateCheckBox" /> class.</summary>
        public ThreeStateCheckBox()
        {
            // Without three-state mode the base toggle would never produce null, and the override
            // below would never apply.
            this.IsThreeState = true;
        }

        /// <summary>The on click.</summary>
        protected override void OnClick()
        {
            base.OnClick();

            // If the current state is indeterminate, set the state of the checkbox
            // to unchecked.
            if (this.IsChecked == null)
            {
                // With three-state on, the base click turns checked into indeterminate, and this
                // turns it into unchecked at once. Clicks therefore only alternate, and
                // indeterminate comes only from code or bindings.
                this.IsChecked = false;
            }
        }
    }
}
