// Stand-in for Blend's System.Windows.Interactivity.InvokeCommandAction: runs a command when its trigger fires.
using System.Windows.Input;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Executes <see cref="Command"/> with <see cref="CommandParameter"/> when the trigger fires.
    /// </summary>
    public sealed class InvokeCommandAction : TriggerAction<DependencyObject>
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="Command"/> property.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(InvokeCommandAction), null);

        /// <summary>
        /// Identifies the <see cref="CommandParameter"/> property.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(InvokeCommandAction), null);

        /// <summary>
        /// Identifies the <see cref="PassEventArgsToCommand"/> property.
        /// </summary>
        public static readonly DependencyProperty PassEventArgsToCommandProperty = DependencyProperty.Register("PassEventArgsToCommand", typeof(bool), typeof(InvokeCommandAction), null);

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the command to execute.
        /// </summary>
        public ICommand Command
        {
            get
            {
                return (ICommand)this.GetValue(CommandProperty);
            }

            set
            {
                this.SetValue(CommandProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the parameter handed to the command.
        /// </summary>
        public object CommandParameter
        {
            get
            {
                return this.GetValue(CommandParameterProperty);
            }

            set
            {
                this.SetValue(CommandParameterProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether the command gets the trigger's parameter (for event triggers, the event arguments)
        /// when no <see cref="CommandParameter"/> is set.
        /// </summary>
        public bool PassEventArgsToCommand
        {
            get
            {
                return (bool)this.GetValue(PassEventArgsToCommandProperty);
            }

            set
            {
                this.SetValue(PassEventArgsToCommandProperty, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Executes the command with the command parameter if it can execute.
        /// </summary>
        /// <param name="pParameter">The parameter from the trigger; passed on only with <see cref="PassEventArgsToCommand"/>.</param>
        protected override void Invoke(object pParameter)
        {
            ICommand lCommand = this.Command;
            object lParameter = this.PassEventArgsToCommand && this.ReadLocalValue(CommandParameterProperty) == DependencyProperty.UnsetValue ? pParameter : this.CommandParameter;
            if (lCommand != null && lCommand.CanExecute(lParameter))
            {
                lCommand.Execute(lParameter);
            }
        }

        #endregion
    }
}
