// Stand-in for Blend's System.Windows.Interactivity.AttachableCollection<T>: a collection whose items are attached to the collection's owner.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// A collection of attached objects; each item is attached to the object that owns the collection.
    /// </summary>
    /// <typeparam name="T">The item type.</typeparam>
    public abstract class AttachableCollection<T> : FreezableCollection<T>, IAttachedObject where T : DependencyObject, IAttachedObject
    {
        #region Fields

        private readonly List<T> m_Snapshot = new List<T>();
        private DependencyObject m_AssociatedObject;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        internal AttachableCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += this.OnCollectionChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the object that owns the collection.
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
        /// Attaches the collection and all of its items to the given object.
        /// </summary>
        /// <param name="pDependencyObject">The owner.</param>
        public void Attach(DependencyObject pDependencyObject)
        {
            if (pDependencyObject == this.m_AssociatedObject)
            {
                return;
            }

            if (this.m_AssociatedObject != null)
            {
                throw new InvalidOperationException("The collection is already attached to another object.");
            }

            this.m_AssociatedObject = pDependencyObject;
            foreach (T lItem in this.m_Snapshot)
            {
                lItem.Attach(pDependencyObject);
            }
        }

        /// <summary>
        /// Detaches all items and the collection from its owner.
        /// </summary>
        public void Detach()
        {
            foreach (T lItem in this.m_Snapshot)
            {
                lItem.Detach();
            }

            this.m_AssociatedObject = null;
        }

        /// <summary>
        /// Attaches added items to the owner and detaches removed ones.
        /// </summary>
        /// <param name="pSender">The collection.</param>
        /// <param name="pEventArgs">What changed.</param>
        private void OnCollectionChanged(object pSender, NotifyCollectionChangedEventArgs pEventArgs)
        {
            if (pEventArgs.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (T lItem in this.m_Snapshot)
                {
                    if (!this.Contains(lItem))
                    {
                        lItem.Detach();
                    }
                }

                this.m_Snapshot.Clear();
                foreach (T lItem in this)
                {
                    this.m_Snapshot.Add(lItem);
                    if (this.m_AssociatedObject != null && lItem.AssociatedObject == null)
                    {
                        lItem.Attach(this.m_AssociatedObject);
                    }
                }

                return;
            }

            if (pEventArgs.OldItems != null)
            {
                foreach (T lItem in pEventArgs.OldItems)
                {
                    lItem.Detach();
                    this.m_Snapshot.Remove(lItem);
                }
            }

            if (pEventArgs.NewItems != null)
            {
                foreach (T lItem in pEventArgs.NewItems)
                {
                    this.m_Snapshot.Add(lItem);
                    if (this.m_AssociatedObject != null)
                    {
                        lItem.Attach(this.m_AssociatedObject);
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// The behaviours of one element.
    /// </summary>
    public sealed class BehaviorCollection : AttachableCollection<Behavior>
    {
        /// <summary>
        /// Creates a new, empty collection.
        /// </summary>
        /// <returns>The new instance.</returns>
        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }

    /// <summary>
    /// The triggers of one element.
    /// </summary>
    public sealed class TriggerCollection : AttachableCollection<TriggerBase>
    {
        /// <summary>
        /// Creates a new, empty collection.
        /// </summary>
        /// <returns>The new instance.</returns>
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection();
        }
    }

    /// <summary>
    /// The actions of one trigger.
    /// </summary>
    public sealed class TriggerActionCollection : AttachableCollection<TriggerAction>
    {
        /// <summary>
        /// Creates a new, empty collection.
        /// </summary>
        /// <returns>The new instance.</returns>
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerActionCollection();
        }
    }
}
