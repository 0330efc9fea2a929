// Stand-in for Blend's System.Windows.Interactivity.Interaction: the attached Behaviors and Triggers collections of an element.
namespace System.Windows.Interactivity
{
    /// <summary>
    /// Holds the behaviours and triggers attached to elements.
    /// </summary>
    public static class Interaction
    {
        #region Dependency properties

        /// <summary>
        /// Stores the behaviour collection of an element (the getter creates it on first use).
        /// </summary>
        private static readonly DependencyProperty ShadowBehaviorsProperty = DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new FrameworkPropertyMetadata(null, OnCollectionChanged));

        /// <summary>
        /// Stores the trigger collection of an element (the getter creates it on first use).
        /// </summary>
        private static readonly DependencyProperty ShadowTriggersProperty = DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new FrameworkPropertyMetadata(null, OnCollectionChanged));

        #endregion

        #region Methods

        /// <summary>
        /// Gets the behaviours of an element, creating the collection on first use.
        /// </summary>
        /// <param name="pDependencyObject">The element.</param>
        /// <returns>The element's behaviours.</returns>
        public static BehaviorCollection GetBehaviors(DependencyObject pDependencyObject)
        {
            BehaviorCollection lBehaviors = (BehaviorCollection)pDependencyObject.GetValue(ShadowBehaviorsProperty);
            if (lBehaviors == null)
            {
                lBehaviors = new BehaviorCollection();
                pDependencyObject.SetValue(ShadowBehaviorsProperty, lBehaviors);
            }

            return lBehaviors;
        }

        /// <summary>
        /// Gets the triggers of an element, creating the collection on first use.
        /// </summary>
        /// <param name="pDependencyObject">The element.</param>
        /// <returns>The element's triggers.</returns>
        public static TriggerCollection GetTriggers(DependencyObject pDependencyObject)
        {
            TriggerCollection lTriggers = (TriggerCollection)pDependencyObject.GetValue(ShadowTriggersProperty);
            if (lTriggers == null)
            {
                lTriggers = new TriggerCollection();
                pDependencyObject.SetValue(ShadowTriggersProperty, lTriggers);
            }

            return lTriggers;
        }

        /// <summary>
        /// Attaches a new collection to its element and detaches the old one.
        /// </summary>
        /// <param name="pDependencyObject">The element.</param>
        /// <param name="pEventArgs">The old and new collection.</param>
        private static void OnCollectionChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
        {
            IAttachedObject lOld = pEventArgs.OldValue as IAttachedObject;
            if (lOld != null)
            {
                lOld.Detach();
            }

            IAttachedObject lNew = pEventArgs.NewValue as IAttachedObject;
            if (lNew != null)
            {
                lNew.Attach(pDependencyObject);
            }
        }

        #endregion
    }
}
