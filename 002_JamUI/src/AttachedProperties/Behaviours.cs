using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

// Attached command behaviour allowing a command binding to

// an WPF control event that doesn't natively support commanding

// such as Double click on a Datagrid.

namespace Jam.UI.AttachedProperties
{
    /// <summary>
    /// This Static class contains behavioral attached properties for various UI controls.
    /// This class contains properties that cannot be applied directly as attached properties.
    /// For example a UI control might have a double click event, but the command pattern for the control does not 
    /// have a double click command available, instead is available as an event.
    /// </summary>
    public static class Behaviours
    {
        #region Attached DoubleClickCommand (Attached Dependency property)

        /// <summary>
        /// The double click command property
        /// </summary>
        public static readonly DependencyProperty DoubleClickCommandProperty =
            DependencyProperty.RegisterAttached("DoubleClickCommand", typeof(ICommand), typeof(Behaviours), new PropertyMetadata(DoubleClickPropertyChanged));

        /// <summary>
        /// Sets the double click command.
        /// </summary>
        /// <param name="pDependencyObject">The p dependency object.</param>
        /// <param name="pValue">The p value.</param>
        public static void SetDoubleClickCommand(DependencyObject pDependencyObject, ICommand pValue)
        {
            // A non-null command attaches the double-click handler, and null detaches it, but only
            // when the target is a DataGridRow; other element types ignore the value.
            pDependencyObject.SetValue(DoubleClickCommandProperty, pValue);
        }

        /// <summary>
        /// Gets the double click command.
        /// </summary>
        /// <param name="pDependencyObject">The p dependency object.</param>
        /// <returns></returns>
        public static ICommand GetDoubleClickCommand(DependencyObject pDependencyObject)
        {
            // Returns null when nothing is set; the double-click handler is only attached while a
            // non-null command is set.
            return (ICommand)pDependencyObject.GetValue(DoubleClickCommandProperty);
        }

        /// <summary>
        /// If the double click property changes then this handler is called.
        /// </summary>
        /// <param name="pDependencyObject">The p dependency object.</param>
        /// <param name="pEvent">The p event.</param>
        private static void DoubleClickPropertyChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEvent)
        {
            //the dependency object should be of type DataGridRow not DataGrid (the actaul row that goes through binding)
            var lDataGridRow = pDependencyObject as DataGridRow;

            //if not valid, then just return
            if (lDataGridRow == null) return;

            //if the data is valid then we can add the handlers to the inner control.
            if (pEvent.NewValue != null)
            {
                // The handler goes on each row, so the property has to be set per row, for example
                // through a row style; setting it on the DataGrid itself attaches nothing. The
                // handler is a static method, so the removal in the else branch matches it by
                // method and needs no stored delegate. On double-click the row's Item is the
                // command parameter, and the command runs only if CanExecute allows it.
                lDataGridRow.RemoveHandler(Control.MouseDoubleClickEvent, new RoutedEventHandler(DataGridMouseDoubleClick));
                lDataGridRow.AddHandler(Control.MouseDoubleClickEvent, new RoutedEventHandler(DataGridMouseDoubleClick));
            }
            else
            {
                //else if the dependency property is false then we can remove the handler
                lDataGridRow.RemoveHandler(Control.MouseDoubleClickEvent, new RoutedEventHandler(DataGridMouseDoubleClick));
            }
        }

        /// <summary>
        /// Handles when the mouse is double clicked, in Data Grid.
        /// </summary>
        /// <param name="pSender">The p sender.</param>
        /// <param name="pEvent">The p event.</param>
        private static void DataGridMouseDoubleClick(object pSender, RoutedEventArgs pEvent)
        {
            //Get the source of the sender (which is attached directly to the Dependency property)
            var lDataGridRow = pSender as DataGridRow;

            //if not valid, then just return
            if (lDataGridRow == null) return;

            //get the command that the double click is bound
            ICommand lCommand = GetDoubleClickCommand(lDataGridRow);

            //If the command is executable then we can execute it by passing the current row.
            if (lCommand.CanExecute(lDataGridRow.Item))
                lCommand.Execute(lDataGridRow.Item);
        } 
        #endregion
    }
}
