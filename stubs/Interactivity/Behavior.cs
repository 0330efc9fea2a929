// Stand-in for Blend's System.Windows.Interactivity.Behavior and Behavior<T>: attaches to an element and calls OnAttached / OnDetaching.
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Base class of behaviours: an object attached to one dependency object.
    /// </summary>
    public abstract class Behavior : Animatable, IAttachedObject
    {
        #region Fields

        private readonly Type m_AssociatedType;
        private DependencyObject m_AssociatedObject;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a behaviour that can be attached to objects of the given type.
        /// </summary>
        /// <param name="pAssociatedType">The type of object the behaviour attaches to.</param>
        internal Behavior(Type pAssociatedType)
        {
            this.m_AssociatedType = pAssociatedType;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the object this behaviour is attached to.
        /// </summary>
        protected DependencyObject AssociatedObject
        {
            get
            {
                return this.m_AssociatedObject;
            }
        }

        /// <summary>
        /// Gets the object this behaviour is attached to.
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
        /// Attaches the behaviour to the given object and calls <see cref="OnAttached"/>.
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
                throw new InvalidOperationException("The behavior is already attached to another object.");
            }

            if (pDependencyObject != null && !this.m_AssociatedType.IsInstanceOfType(pDependencyObject))
            {
                throw new InvalidOperationException(string.Format("The behavior cannot be attached to an object of type {0}; it needs {1}.", pDependencyObject.GetType().Name, this.m_AssociatedType.Name));
            }

            this.m_AssociatedObject = pDependencyObject;
            if (pDependencyObject != null)
            {
                this.OnAttached();
            }
        }

        /// <summary>
        /// Calls <see cref="OnDetaching"/> and detaches the behaviour from its object.
        /// </summary>
        public void Detach()
        {
            if (this.m_AssociatedObject != null)
            {
                this.OnDetaching();
            }

            this.m_AssociatedObject = null;
        }

        /// <summary>
        /// Called after the behaviour is attached; <see cref="AssociatedObject"/> is set.
        /// </summary>
        protected virtual void OnAttached()
        {
        }

        /// <summary>
        /// Called when the behaviour is being detached; <see cref="AssociatedObject"/> is still set.
        /// </summary>
        protected virtual void OnDetaching()
        {
        }

        /// <summary>
        /// Creates a new instance of the behaviour's class.
        /// </summary>
        /// <returns>The new instance.</returns>
        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(this.GetType());
        }

        #endregion
    }

    /// <summary>
    /// Base class of behaviours attached to objects of type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of object the behaviour attaches to.</typeparam>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        #region Constructors

        /// <summary>
        /// Creates the behaviour.
        /// </summary>
        protected Behavior()
            : base(typeof(T))
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the object this behaviour is attached to.
        /// </summary>
        protected new T AssociatedObject
        {
            get
            {
                return (T)base.AssociatedObject;
            }
        }

        #endregion
    }
}
