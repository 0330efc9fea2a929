// Stand-in for Blend's System.Windows.Interactivity.TriggerAction and TriggerAction<T>: an action that a trigger invokes.
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Base class of actions that a trigger invokes.
    /// </summary>
    public abstract class TriggerAction : Animatable, IAttachedObject
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="IsEnabled"/> property.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(TriggerAction), new FrameworkPropertyMetadata(true));

        #endregion

        #region Fields

        private readonly Type m_AssociatedType;
        private DependencyObject m_AssociatedObject;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an action that can be attached to objects of the given type.
        /// </summary>
        /// <param name="pAssociatedType">The type of object the action attaches to.</param>
        internal TriggerAction(Type pAssociatedType)
        {
            this.m_AssociatedType = pAssociatedType;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether the action runs when invoked.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return (bool)this.GetValue(IsEnabledProperty);
            }

            set
            {
                this.SetValue(IsEnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets the object this action is attached to.
        /// </summary>
        DependencyObject IAttachedObject.AssociatedObject
        {
            get
            {
                return this.m_AssociatedObject;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Attaches the action to the given object and calls <see cref="OnAttached"/>.
        /// </summary>
        /// <param name="pDependencyObject">The object to attach to.</param>
        public void Attach(DependencyObject pDependencyObject)
        {
            if (pDependencyObject == this.m_AssociatedObject)
            {
                return;
            }

            if (this.m_AssociatedObject != null)
            {
                throw new InvalidOperationException("The action is already attached to another object.");
            }

            if (pDependencyObject != null && !this.m_AssociatedType.IsInstanceOfType(pDependencyObject))
            {
                throw new InvalidOperationException(string.Format("The action cannot be attached to an object of type {0}; it needs {1}.", pDependencyObject.GetType().Name, this.m_AssociatedType.Name));
            }

            this.m_AssociatedObject = pDependencyObject;
            this.OnAttached();
        }

        /// <summary>
        /// Calls <see cref="OnDetaching"/> and detaches the action.
        /// </summary>
        public void Detach()
        {
            this.OnDetaching();
            this.m_AssociatedObject = null;
        }

        /// <summary>
        /// Runs the action if it is attached and enabled.
        /// </summary>
        /// <param name="pParameter">The parameter from the trigger.</param>
        internal void CallInvoke(object pParameter)
        {
            if (this.IsEnabled && this.m_AssociatedObject != null)
            {
                this.Invoke(pParameter);
            }
        }

        /// <summary>
        /// Runs the action.
        /// </summary>
        /// <param name="pParameter">The parameter from the trigger (for event triggers, the event arguments).</param>
        protected abstract void Invoke(object pParameter);

        /// <summary>
        /// Called after the action is attached.
        /// </summary>
        protected virtual void OnAttached()
        {
        }

        /// <summary>
        /// Called when the action is being detached.
        /// </summary>
        protected virtual void OnDetaching()
        {
        }

        /// <summary>
        /// Creates a new instance of the action's class.
        /// </summary>
        /// <returns>The new instance.</returns>
        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(this.GetType());
        }

        #endregion
    }

    /// <summary>
    /// Base class of actions attached to objects of type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of object the action attaches to.</typeparam>
    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        /// <summary>
        /// Creates the action.
        /// </summary>
        protected TriggerAction()
            : base(typeof(T))
        {
        }
    }
}
