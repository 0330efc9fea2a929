/*
 * Extends an observable collection with bulk add and remove that change the underlying list
 * silently and then raise a single reset notification instead of one event per item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SmartCallMonitorApplication.Core
{
    public class ObservableCollectionEx<T> : ObservableCollection<T>
        where T : INotifyPropertyChanged
    {
        public void AddRange(IEnumerable<T> pList)
        {
            // A null sequence is ignored and raises no notifications.
            if (pList == null)
            {
                return;
            }

            foreach (T value in pList)
            {
                Items.Add(value);
            }

            SendNotifications();
        }

        public void RemoveRange(IEnumerable<T> pList)
        {
            if (pList == null)
            {
                return;
            }

            foreach (T value in pList)
            {
                Items.Remove(value);
            }

            SendNotifications();
        }

        private void SendNotifications()
        {
            // Reset tells bound views to reload the whole list, and the Count and Item[] property
            // changes refresh bindings to those members.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        }
    }
}
