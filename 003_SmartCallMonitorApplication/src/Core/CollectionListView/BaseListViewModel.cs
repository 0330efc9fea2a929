/*
 * A generic list view model that holds a collection of adapters wrapping models. It tracks a
 * single selected item and a multi-selection set, and exposes commands for selecting, requerying,
 * clearing and copying phone numbers. Setting SelectedListItem raises change notifications for it
 * and its dependent properties, then passes the new item to SelectionChanged subscribers. Each
 * command is created on first access and cached, so every read returns the same instance. Derived
 * classes change requerying and clearing by overriding the virtual execute and can-execute
 * methods.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Jam.Observables;
using Jam.UI.Commands;
using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.Core.ModelBase;
using SmartCallMonitorApplication.Core.ViewModelAdapterBase;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.Properties;

#endregion

namespace SmartCallMonitorApplication.Core.CollectionListView
{
  public class BaseListViewModel<T, TModel> : ObservableObject
    where T : AdapterBase<TModel>
    where TModel : Model
  {
    /// <summary>
    /// Assigned once in the constructor; it is public and readonly, so it can be read from outside
    /// but never replaced.
    /// </summary>
    public readonly DataRepository DataRepository;
    /// <summary>
    /// The collection instance never changes, only its contents, so anything holding Items keeps
    /// the same object even after ClearItems empties it.
    /// </summary>
    private readonly ObservableCollectionEx<T> m_Items;

    private T m_SelectedListItem;
    private ObservableCollection<T> m_SelectedListItems;
    /// <summary>
    /// Backing delegate for the SelectionChanged event; it is replaced only through the
    /// compare-and-swap loops in the custom accessors.
    /// </summary>
    private Action<T> m_SelectionChanged;

    private ICommand m_SetSelectedListItemCommand;
    private ICommand m_RequeryItemsInformationsCommand;
    private ICommand m_ClearItemsCommand;

    private ICommand m_CopyPhoneNumberCommand;

    public T SelectedListItem
    {
      set
      {
        // IsListItemSelected depends on this value, while AreMultipleItemsSelected and
        // DeleteButtonContent read SelectedListItems; all three are re-announced here whenever the
        // single selection changes.
        m_SelectedListItem = value;
        OnPropertyChanged(() => SelectedListItem);
        OnPropertyChanged(() => IsListItemSelected);
        OnPropertyChanged(() => AreMultipleItemsSelected);
        OnPropertyChanged(() => DeleteButtonContent);

        // Subscribers run after the notifications and receive the new item, which may be null.
        if (m_SelectionChanged != null)
          m_SelectionChanged(m_SelectedListItem);
      }
      get { return m_SelectedListItem; }
    }

    public ObservableCollection<T> SelectedListItems
    {
      set
      {
        m_SelectedListItems = value;
        OnPropertyChanged(() => SelectedListItems);
      }
      get { return m_SelectedListItems; }
    }

    public ObservableCollectionEx<T> Items
    {
      get { return m_Items; }
    }

    public bool IsListItemSelected
    {
      get { return SelectedListItem != null; }
    }

    public bool AreMultipleItemsSelected
    {
      // True only for two or more items, so null, empty or one-item sets give false; with a Count
      // of 2 it is true, and DeleteButtonContent switches to the plural text.
      get { return (SelectedListItems != null) && SelectedListItems.Count > 1; }
    }

    public string DeleteButtonContent
    {
      get
      {
        return AreMultipleItemsSelected ? Resources.ContextMenu_DeleteEntries : Resources.ContextMenu_DeleteEntry;
      }
    }

    public BaseListViewModel(DataRepository pDataRepository)
    {
      DataRepository = pDataRepository;
      m_Items = new ObservableCollectionEx<T>();

      // Starts as an empty set rather than null, but the public setter accepts null, which is why
      // AreMultipleItemsSelected checks for it.
      SelectedListItems = new ObservableCollection<T>();
    }

    public event Action<T> SelectionChanged
    {
      add
      {
        Action<T> handler;
        Action<T> newHandler;

        // Lock-free add: read the current delegate, build a combined one, and publish it only if
        // no other thread replaced the field meanwhile; otherwise retry with the newer value.
        do
        {
          handler = m_SelectionChanged;
          newHandler = (Action<T>) Delegate.Combine(handler, value);
        } while (Interlocked.CompareExchange(ref m_SelectionChanged, newHandler, handler) != handler);
      }
      remove
      {
        Action<T> handler;
        Action<T> newHandler;

        // Uses the same compare-and-swap retry as add; Delegate.Remove yields null once the last
        // handler is removed.
        do
        {
          handler = m_SelectionChanged;
          newHandler = (Action<T>) Delegate.Remove(handler, value);
        } while (Interlocked.CompareExchange(ref m_SelectionChanged, newHandler, handler) != handler);
      }
    }

    public ICommand SetSelectedListItemCommand
    {
      get
      {
        // The can-execute check disables this command while Items is empty.
        return m_SetSelectedListItemCommand ??
               (m_SetSelectedListItemCommand = new DelegateCommand(ExecuteSetSelectedListItemCommand,
                 p => CanExecuteSetSelectedListItem()));
      }
    }

    private bool CanExecuteSetSelectedListItem()
    {
      return Items.Count > 0;
    }

    /// <summary>
    /// The parameter is matched against each item's Id through its string form; an unmatched Id
    /// sets the selection to null, while a null parameter leaves the selection unchanged.
    /// </summary>
    private void ExecuteSetSelectedListItemCommand(object pID)
    {
      if (pID != null)
      {
        SelectedListItem = Items.FirstOrDefault(x => x.Id == pID.ToString());
      }
    }

    public ICommand RequeryItemsInformationsCommand
    {
      get
      {
        return m_RequeryItemsInformationsCommand ??
               (m_RequeryItemsInformationsCommand = new DelegateCommand(p => ExecuteRequeryItemsInformationsCommand(),
                 p => CanExecuteRequeryItemsInformations()));
      }
    }

    /// <summary>
    /// Always allows execution here, and the matching execute method does nothing; derived classes
    /// override both to supply real behaviour.
    /// </summary>
    protected virtual bool CanExecuteRequeryItemsInformations()
    {
      return true;
    }

    protected virtual void ExecuteRequeryItemsInformationsCommand()
    {
    }

    public ICommand ClearItemsCommand
    {
      get
      {
        return m_ClearItemsCommand ??
               (m_ClearItemsCommand = new DelegateCommand(p => ExecuteClearItemsCommand(),
                 p => CanExecuteClearItems()));
      }
    }

    private bool CanExecuteClearItems()
    {
      return Items.Count > 0;
    }

    /// <summary>
    /// Empties the collection in place, then raises a change notification for Items.
    /// </summary>
    protected virtual void ExecuteClearItemsCommand()
    {
      Items.Clear();
      OnPropertyChanged(() => Items);
    }

    public ICommand CopyPhoneNumberCommand
    {
      get
      {
        return m_CopyPhoneNumberCommand ??
               (m_CopyPhoneNumberCommand = new DelegateCommand(ExecuteCopyPhoneNumber,
                 CanExecuteCopyPhoneNumber));
      }
    }

    /// <summary>
    /// Enabled only for call or contact adapters, the two types ExecuteCopyPhoneNumber can read a
    /// number from.
    /// </summary>
    private bool CanExecuteCopyPhoneNumber()
    {
      if (SelectedListItem == null)
        return false;

      if (SelectedListItem is CallAdapter)
        return true;

      return (SelectedListItem is ContactAdapter);
    }

    /// <summary>
    /// Copies a call's formatted number or a contact's formatted primary number to the clipboard;
    /// any other item type does nothing.
    /// </summary>
    private void ExecuteCopyPhoneNumber()
    {
      if (SelectedListItem is CallAdapter)
      {
        Clipboard.SetText((SelectedListItem as CallAdapter).FormattedNumber);
        return;
      }

      if (SelectedListItem is ContactAdapter)
      {
        Clipboard.SetText((SelectedListItem as ContactAdapter).PrimaryPhoneNumberFormatted);
        return;
      }
    }
  }
}
