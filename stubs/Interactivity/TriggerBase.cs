// Stand-in for Blend's System.Windows.Interactivity.TriggerBase: a trigger that invokes its actions.
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Base class of triggers: when the trigger fires, it invokes each of its actions.
    /// </summary>
    [ContentProperty("Actions")]
    public abstract class TriggerBase : Animatable, IAttachedObject
    {
        #region Dependency properties

        /// <summary>
        /// The actions of the trigger.
        /// </summary>
        private static readonly DependencyPropertyKey ActionsPropertyKey = DependencyProperty.RegisterReadOnly("Actions", typeof(TriggerActionCollection), typeof(TriggerBase), new FrameworkPropertyMetadata());

        /// <summary>
        /// Identifies the <see cref="Actions"/> property.
        /// </summary>
        public static readonly DependencyProperty ActionsProperty = ActionsPropertyKey.DependencyProperty;

        #endregion

        #region Fields

        private readonly Type m_AssociatedType;
        private DependencyObject m_AssociatedObject;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a trigger that can be attached to objects of the given type.
        /// </summary>
        /// <param name="pAssociatedType">The type of object the trigger attaches to.</param>
        internal TriggerBase(Type pAssociatedType)
        {
            this.m_AssociatedType = pAssociatedType;
            this.SetValue(ActionsPropertyKey, new TriggerActionCollection());
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the actions that the trigger invokes.
        /// </summary>
        public TriggerActionCollection Actions
        {
            get
            {
                return (TriggerActionCollection)this.GetValue(ActionsProperty);
            }
        }

        /// <summary>
        /// Gets the object this trigger is attached to.
        /// </summary>
        protected DependencyObject AssociatedObject
        {
            get
            {
                return this.m_AssociatedObject;
            }
        }

        /// <summary>
        /// Gets the object this trigger is attached to.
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
        /// Attaches the trigger and its actions to the given object and calls <see cref="OnAttached"/>.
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
                throw new InvalidOperationException("The trigger is already attached to another object.");
            }

            if (pDependencyObject != null && !this.m_AssociatedType.IsInstanceOfType(pDependencyObject))
            {
                throw new InvalidOperationException(string.Format("The trigger cannot be attached to an object of type {0}; it needs {1}.", pDependencyObject.GetType().Name, this.m_AssociatedType.Name));
            }

            this.m_AssociatedObject = pDependencyObject;
            this.Actions.Attach(pDependencyObject);
            this.OnAttached();
        }

        /// <summary>
        /// Calls <see cref="OnDetaching"/> and detaches the trigger and its actions.
        /// </summary>
        public void Detach()
        {
            this.OnDetaching();
            this.m_AssociatedObject = null;
            this.Actions.Detach();
        }

        /// <summary>
        /// Invokes every action of the trigger.
        /// </summary>
        /// <param name="pParameter">The parameter handed to the actions (for event triggers, the event arguments).</param>
        protected void InvokeActions(object pParameter)
        {
            foreach (TriggerAction lAction in this.Actions)
            {
                lAction.CallInvoke(pParameter);
            }
        }

        /// <summary>
        /// Called after the trigger is attached.
        /// </summary>
        protected virtual void OnAttached()
        {
        }

        /// <summary>
        /// Called when the trigger is being detached.
        /// </summary>
        protected virtual void OnDetaching()
        {
        }

        /// <summary>
        /// Creates a new instance of the trigger's class.
        /// </summary>
        /// <returns>The new instance.</returns>
        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(this.GetType());
        }

        #endregion
    }

    /// <summary>
    /// Base class of triggers attached to objects of type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of object the trigger attaches to.</typeparam>
    public abstract class TriggerBase<T> : TriggerBase where T : DependencyObject
    {
        /// <summary>
        /// Creates the trigger.
        /// </summary>
        protected TriggerBase()
            : base(typeof(T))
        {
        }

        /// <summary>
        /// Gets the object this trigger is attached to.
        /// </summary>
        protected new T AssociatedObject
        {
            get
            {
                return (T)base.AssociatedObject;
            }
        }
    }
}
