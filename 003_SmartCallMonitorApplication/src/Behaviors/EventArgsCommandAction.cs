namespace SmartCallMonitorApplication.Behaviors
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    /// <summary>
    /// Runs a command with the arguments of the event that fired its trigger, for the view models
    /// that take event arguments as command parameter (a window's closing, a text input, a grid's
    /// custom sort, a chart's custom draw).
    /// </summary>
    public class EventArgsCommandAction : TriggerAction<DependencyObject>
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="Command"/> property.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(EventArgsCommandAction), null);

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the command to run with the event arguments.
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs the command with the event arguments, if it can run.
        /// </summary>
        /// <param name="pParameter">The event arguments handed over by the trigger.</param>
        protected override void Invoke(object pParameter)
        {
            ICommand command = Command;
            if (command != null && command.CanExecute(pParameter))
            {
                command.Execute(pParameter);
            }
        }

        #endregion
    }
}
