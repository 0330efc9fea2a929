/*
 * Exposes the grid's selection as a bindable property. After each selection change, the base
 * selection list is pushed into a registered dependency property, and the wrapper setter refuses
 * writes.
 */
namespace Jam.UI.Controls
{
    using System;
    using System.Collections;
    using System.Windows;
    using System.Windows.Controls;

    public class BindableMultiSelectDataGrid : DataGrid
    {
        public new static readonly DependencyProperty cSelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(IList), typeof(BindableMultiSelectDataGrid), new PropertyMetadata(null));

        public new IList SelectedItems
        {
            get { return (IList)GetValue(cSelectedItemsProperty); }
            set { throw new Exception("This property is read-only. To bind to it you must use 'Mode=OneWayToSource'."); }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs pEvent)
        {
            base.OnSelectionChanged(pEvent);

            // Stores the base list itself after the base handler runs, so bindings receive it on
            // each selection change.
            SetValue(cSelectedItemsProperty, base.SelectedItems);
        }
    }
}
