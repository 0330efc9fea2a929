// Stand-in for Blend's System.Windows.Interactivity.EventTrigger: invokes its actions when the named event of the element is raised.
using System.Reflection;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// A trigger that listens to an event of its element (or of <see cref="SourceObject"/>) and invokes its actions
    /// with the event arguments.
    /// </summary>
    public class EventTrigger : TriggerBase<DependencyObject>
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="EventName"/> property.
        /// </summary>
        public static readonly DependencyProperty EventNameProperty = DependencyProperty.Register("EventName", typeof(string), typeof(EventTrigger), new FrameworkPropertyMetadata("Loaded", OnSourceChanged));

        /// <summary>
        /// Identifies the <see cref="SourceObject"/> property.
        /// </summary>
        public static readonly DependencyProperty SourceObjectProperty = DependencyProperty.Register("SourceObject", typeof(object), typeof(EventTrigger), new FrameworkPropertyMetadata(null, OnSourceChanged));

        #endregion

        #region Fields

        private static readonly MethodInfo s_OnEventMethod = typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.Instance | BindingFlags.NonPublic);

        private object m_Source;
        private EventInfo m_Event;
        private Delegate m_Handler;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a trigger for the Loaded event.
        /// </summary>
        public EventTrigger()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the event that fires the trigger.
        /// </summary>
        public string EventName
        {
            get
            {
                return (string)this.GetValue(EventNameProperty);
            }

            set
            {
                this.SetValue(EventNameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the object whose event is listened to; the associated element when not set.
        /// </summary>
        public object SourceObject
        {
            get
            {
                return this.GetValue(SourceObjectProperty);
            }

            set
            {
                this.SetValue(SourceObjectProperty, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts listening to the event.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.Subscribe();
        }

        /// <summary>
        /// Stops listening to the event.
        /// </summary>
        protected override void OnDetaching()
        {
            this.Unsubscribe();
            base.OnDetaching();
        }

        /// <summary>
        /// Invokes the actions with the event arguments.
        /// </summary>
        /// <param name="pSender">The sender of the event.</param>
        /// <param name="pEventArgs">The event arguments.</param>
        private void OnEvent(object pSender, EventArgs pEventArgs)
        {
            this.InvokeActions(pEventArgs);
        }

        /// <summary>
        /// Subscribes to the event of the current source.
        /// </summary>
        private void Subscribe()
        {
            object lSource = this.SourceObject ?? this.AssociatedObject;
            string lEventName = this.EventName;
            if (lSource == null || string.IsNullOrEmpty(lEventName))
            {
                return;
            }

            EventInfo lEvent = lSource.GetType().GetEvent(lEventName);
            if (lEvent == null)
            {
                throw new ArgumentException(string.Format("The event {0} is not found on type {1}.", lEventName, lSource.GetType().Name));
            }

            this.m_Handler = Delegate.CreateDelegate(lEvent.EventHandlerType, this, s_OnEventMethod);
            lEvent.AddEventHandler(lSource, this.m_Handler);
            this.m_Source = lSource;
            this.m_Event = lEvent;
        }

        /// <summary>
        /// Unsubscribes from the event of the current source.
        /// </summary>
        private void Unsubscribe()
        {
            if (this.m_Event != null)
            {
                this.m_Event.RemoveEventHandler(this.m_Source, this.m_Handler);
            }

            this.m_Source = null;
            this.m_Event = null;
            this.m_Handler = null;
        }

        /// <summary>
        /// Moves the subscription when the event name or source changes while attached.
        /// </summary>
        /// <param name="pDependencyObject">The trigger.</param>
        /// <param name="pEventArgs">The change.</param>
        private static void OnSourceChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
        {
            EventTrigger lTrigger = (EventTrigger)pDependencyObject;
            if (lTrigger.AssociatedObject != null)
            {
                lTrigger.Unsubscribe();
                lTrigger.Subscribe();
            }
        }

        #endregion
    }
}
