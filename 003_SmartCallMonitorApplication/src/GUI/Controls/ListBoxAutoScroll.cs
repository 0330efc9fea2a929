/*
 * A list box that keeps its newest entry visible. While IsAutoScrollActive is true, it listens to
 * its items source's change notifications and scrolls the last item into view after each change.
 * The static change callback does the subscribing, so ItemsSource must already be a notifying
 * collection when the flag is set.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows;

namespace SmartCallMonitorApplication.GUI.Controls
{
    public class ListBoxAutoScroll : ListBox
    { 
        public static readonly DependencyProperty cIsAutoScrollActiveProperty = DependencyProperty.Register("IsAutoScrollActive", typeof(bool), typeof(ListBoxAutoScroll), new PropertyMetadata(OnIsAutoScrollActiveChanged));

        public bool IsAutoScrollActive
        {
            get { return (bool)GetValue(cIsAutoScrollActiveProperty); }
            set { SetValue(cIsAutoScrollActiveProperty, value); }
        }

        /// <summary>
        /// Acts only on the source present at this moment, and setting false removes the handler
        /// from that same source.
        /// </summary>
        static void OnIsAutoScrollActiveChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pArgs)
        {
            bool            lAutoScroll = (bool)pArgs.NewValue;
            ListBoxAutoScroll       lListBox = pDependencyObject as ListBoxAutoScroll;

            if (lListBox == null)
                return;

            INotifyCollectionChanged lSource = lListBox.ItemsSource as INotifyCollectionChanged; 

            if (lSource == null)
                return;

            if (lAutoScroll)
                lSource.CollectionChanged += lListBox.OnCollectionChanged;
            else
                lSource.CollectionChanged -= lListBox.OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, EventArgs args)
        {
            // After a Clear, Items.Count is 0 and Items[-1] would throw, so nothing is scrolled.
            if (Items.Count == 0)
                return;

            Application.Current.Dispatcher.Invoke(
                new System.Action(
                    delegate
                    {
                        ScrollIntoView(Items[Items.Count - 1]);
                    }
                    ));

            return;
          
        }
    }
}
