using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper;
using SmartCallMonitorApplication.Core.CollectionListView;
using SmartCallMonitorApplication.Core.Helper;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.Core.Settings;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.DataAccess.DataEventArgs;
using DevExpress.Xpf.Grid;
using Jam.Reflection;
using Jam.UI.Commands;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;
using SmartCallMonitorApplication.GUI.MainWindow.Misc;
using System.Text.RegularExpressions;
using Jam.ExtensionMethods;

#pragma warning disable 67
namespace SmartCallMonitorApplication.GUI.MainWindow.Contacts
{
  /// <summary>
  /// ViewModel for contact-list.
  /// </summary>
  public class ContactListViewModel : BaseListViewModel<ContactAdapter, Contact>
  {
    #region Private const members

    /// <summary>
    /// Name of named group in contact paste regex.
    /// </summary>
    private const string cNameGroupName = "name";
    /// <summary>
    /// Name of named group in contact paste regex.
    /// </summary>
    private const string cCompanyGroupName = "company";
    /// <summary>
    /// Name of named group in contact paste regex.
    /// </summary>
    private const string cPhoneGroupName = "phone";
    /// <summary>
    /// Name of named group in contact paste regex.
    /// </summary>
    private const string cAddressGroupName = "address";
    /// <summary>
    /// Name of named group in contact paste regex.
    /// </summary>
    private const string cEmailGroupName = "email";

    /// <summary>
    /// Regex for pasting contacts from clipboard.
    /// </summary>
    private static string cPasteContactRegex =
      String.Format(@"(?'name'[a-zA-Z\-]*\s?[a-zA-Z]*\s*)?({0}: (?'company'.*)\n)?(?'phone'[0-9\/\-\s+]*)?(?'address'[\w,\s]*\n)?(?'email'(\w+@[\w-]+\.\w+\n?)*)?", Properties.Resources.Company);

    #endregion

    #region Private members

    /// <summary>
    /// Used to determine if overall checkbox column with and group state shall be set to default values and restore the group summaries and group expanded states.
    /// </summary>
    private bool m_IsDefaultColumns;
    /// <summary>
    /// Used to determine if group state and group layout shall be set to default vaslues.
    /// </summary>
    private bool m_IsDefaultGrouping;
    /// <summary>
    /// Set to true to request the visibility of the delete-warning display.
    /// </summary>
    private bool m_IsDeleteWarningVisible = false;
    /// <summary>
    /// Text for display if it shall be deleted or not.
    /// </summary>
    private String m_WarningDialogItem;
    /// <summary>
    /// Border thickness of grids.
    /// </summary>
    private int m_GridBorderThickness;

    /// <summary>
    /// Set to true when grid was loaded and layout was restored.
    /// Used to avoid persisting SearchPanelVisible-setting twice on startup.
    /// </summary>
    private bool m_IsLoaded = false;
    /// <summary>
    /// Visibility of filter panel.
    /// </summary>
    private bool m_IsFilterVisible;
    /// <summary>
    /// Visibility of search panel.
    /// </summary>
    private bool m_IsSearchPanelVisible;

    /// <summary>
    /// flag whether expand all groups buzzword has to be executed
    /// </summary>
    private bool m_IsExpandAllGroupsEnabled;

    /// <summary>
    /// flag whether collapse all groups buzzword has to be executed
    /// </summary>
    private bool m_IsCollapseAllGroupsEnabled;

    /// <summary>
    /// Trigger to call an external action to trigger expand all groups.    
    /// </summary>
    private bool m_ExpandAllGroupsTrigger;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ContactListViewModel"/> class.
    /// </summary>
    /// <param name="pDataRepository"></param>
    /// <exception cref="ArgumentNullException"><paramref name="pDataRepository"/> is null.</exception>
    public ContactListViewModel(DataRepository pDataRepository)
      : base(pDataRepository)
    {
      // Set the default setting that is only true at the first start of the application.
      Properties.Settings.Default.Reload();
      // The settings are null only on the very first start. Every public, browsable property
      // except IsInDesignMode and ColumnHeaderNames then becomes a column header name.
      if (Properties.Settings.Default.ContactGridSettings == null)
      {
        Properties.Settings.Default.ContactGridSettings = new ContactGridSettings();
        // Add all column headers to the list.
        foreach (PropertyInfo vProperty in typeof(ContactGridSettings).GetProperties(BindingFlags.Instance | BindingFlags.Public))
        {
          if ((vProperty.Name != "IsInDesignMode") && (!vProperty.Name.Equals("ColumnHeaderNames")) && (vProperty.IsBrowsable()))
            Properties.Settings.Default.ContactGridSettings.ColumnHeaderNames.Add(vProperty.Name);
        }
        // Unlike the other defaults, the search panel is switched on for the first start.
        Properties.Settings.Default.ContactGridSettings.IsSearchPanelVisible = true; //Show search panel as default for first start:
        Properties.Settings.Default.Save();
      }

      // The status text is refreshed on every Outlook parsing or initialization event.
      OutlookHelper.Instance.OutlookParsingStart += OnOutlookParsingStart;
      OutlookHelper.Instance.OutlookParsed += OnOutlookParsedEvent;
      OutlookHelper.Instance.OutlookInitialized += OnOutlookInitialized;

      GoogleHelper.StatusChanged += OnGoogleStatusChanged;

      // Initial Creation of Adapters.
      foreach (Contact vContact in DataRepository.Contacts)
      {
        ContactAdapter vNewAdapter = new ContactAdapter(vContact);
        Items.Add(vNewAdapter);
      }

      DataRepository.ContactAdded += OnContactAdded;
      DataRepository.ContactUpdated += OnContactUpdated;

      Items.CollectionChanged += OnItemsCollectionChanged;
    }

    /// <summary>
    /// Gets the string containing the count of best-numbers.
    /// </summary>
    public String ContactsCountString
    {
      get { return Items.Count + " " + Properties.Resources.Contacts; }
    }

    #region Filter visibility column filter.

    /// <summary>
    /// Column Id.
    /// </summary>
    public bool IdVisible
    {
      get { return m_IdVisible; }
      set
      {
        m_IdVisible = value;
        OnPropertyChanged(() => IdVisible);
      }
    }
    /// <summary>
    /// Column FullName.
    /// </summary>
    public bool FullNameVisible
    {
      get { return m_FullNameVisible; }
      set
      {
        m_FullNameVisible = value;
        OnPropertyChanged(() => FullNameVisible);
      }
    }
    /// <summary>
    /// Column CompanyName.
    /// </summary>
    public bool CompanyNameVisible
    {
      get { return m_CompanyNameVisible; }
      set
      {
        m_CompanyNameVisible = value;
        OnPropertyChanged(() => CompanyNameVisible);
      }
    }
    /// <summary>
    /// Column FirstName.
    /// </summary>
    public bool FirstNameVisible
    {
      get { return m_FirstNameVisible; }
      set
      {
        m_FirstNameVisible = value;
        OnPropertyChanged(() => FirstNameVisible);
      }
    }
    /// <summary>
    /// Column LastName.
    /// </summary>
    public bool LastNameVisible
    {
      get { return m_LastNameVisible; }
      set
      {
        m_LastNameVisible = value;
        OnPropertyChanged(() => LastNameVisible);
      }
    }
    /// <summary>
    /// Column Picture.
    /// </summary>
    public bool PictureVisible
    {
      get { return m_PictureVisible; }
      set
      {
        m_PictureVisible = value;
        OnPropertyChanged(() => PictureVisible);
      }
    }
    /// <summary>
    /// Column Addresses.
    /// </summary>
    public bool AddressesVisible
    {
      get { return m_AddressesVisible; }
      set
      {
        m_AddressesVisible = value;
        OnPropertyChanged(() => AddressesVisible);
      }
    }
    /// <summary>
    /// Column Country.
    /// </summary>
    public bool CountryVisible
    {
      get { return m_CountryVisible; }
      set
      {
        m_CountryVisible = value;
        OnPropertyChanged(() => CountryVisible);
      }
    }
    /// <summary>
    /// Column Contact.
    /// </summary>
    public bool ContactVisible
    {
      get { return m_ContactVisible; }
      set
      {
        m_ContactVisible = value;
        OnPropertyChanged(() => ContactVisible);
      }
    }
    /// <summary>
    /// Column EmailAddresses.
    /// </summary>
    public bool EmailAddressesVisible
    {
      get { return m_EmailAddressesVisible; }
      set
      {
        m_EmailAddressesVisible = value;
        OnPropertyChanged(() => EmailAddressesVisible);
      }
    }
    /// <summary>
    /// Column LookedUpBy.
    /// </summary>
    public bool LookedUpByVisible
    {
      get { return m_LookedUpByVisible; }
      set
      {
        m_LookedUpByVisible = value;
        OnPropertyChanged(() => LookedUpByVisible);
      }
    }
    /// <summary>
    /// Column Notes.
    /// </summary>
    public bool NotesVisible
    {
      get { return m_NotesVisible; }
      set
      {
        m_NotesVisible = value;
        OnPropertyChanged(() => NotesVisible);
      }
    }
    /// <summary>
    /// Column PhoneNumbers.
    /// </summary>
    public bool PhoneNumbersVisible
    {
      get { return m_PhoneNumbersVisible; }
      set
      {
        m_PhoneNumbersVisible = value;
        OnPropertyChanged(() => PhoneNumbersVisible);
      }
    }
    /// <summary>
    /// Column PrimaryAddress.
    /// </summary>
    public bool PrimaryAddressVisible
    {
      get { return m_PrimaryAddressVisible; }
      set
      {
        m_PrimaryAddressVisible = value;
        OnPropertyChanged(() => PrimaryAddressVisible);
      }
    }
    /// <summary>
    /// Column PrimaryEmailAddress.
    /// </summary>
    public bool PrimaryEmailAddressVisible
    {
      get { return m_PrimaryEmailAddressVisible; }
      set
      {
        m_PrimaryEmailAddressVisible = value;
        OnPropertyChanged(() => PrimaryEmailAddressVisible);
      }
    }
    /// <summary>
    /// Column PrimaryPhoneNumber.
    /// </summary>
    public bool PrimaryPhoneNumberVisible
    {
      get { return m_PrimaryPhoneNumberVisible; }
      set
      {
        m_PrimaryPhoneNumberVisible = value;
        OnPropertyChanged(() => PrimaryPhoneNumberVisible);
      }
    }

    #endregion
    
    /// <summary>
    /// Whether the number of columns displayed for contacts is the default number of columns and shall be re-set to that state on next reload.
    /// </summary>
    public bool IsDefaultColumns
    {
      get { return m_IsDefaultColumns; }
      set
      {
        m_IsDefaultColumns = value;
        OnPropertyChanged(() => IsDefaultColumns);
      }
    }

    /// <summary>
    /// Whether the grouping for contacts is default and shall be re-set to that state on next reload.
    /// </summary>
    public bool IsDefaultGrouping
    {
      get { return m_IsDefaultGrouping; }
      set
      {
        bool vWasDefaultGrouping = m_IsDefaultGrouping;
        m_IsDefaultGrouping = value;

        OnPropertyChanged(() => IsDefaultGrouping);

        // Only a change into default grouping expands all groups; setting true while it is already
        // true sends no expand request.
        if (!vWasDefaultGrouping)
        {
          ExpandAllGroupsTrigger = true;
        }
      }
    }

    /// <summary>
    /// Gets a text for display in deletion warning dialog.
    /// </summary>
    public string DeleteMessage
    {
      get
      {
        if (SelectedListItems.Count > 1)
          return Properties.Resources.Contacts_DeleteEntriesMessage;

        return Properties.Resources.Contacts_DeleteEntryMessage;
      }
    }
      
    /// <summary>
    /// Gets a hint that the contact is an imported contact.
    /// </summary>
    public string DeleteHint
    {
      get
      {
        // With several items selected, one hint covers all of them if any one is an Outlook or
        // Google contact.
        if (SelectedListItems.Count > 1)
        {
          if (SelectedListItems.Any(item => item.IsGoogleContact || item.IsOutlookContact))
            return Properties.Resources.DeleteWarning_HintImportedMultipleContacts;

          return string.Empty;
        }

        if (SelectedListItem != null && (SelectedListItem.IsOutlookContact || SelectedListItem.IsGoogleContact))
          return Properties.Resources.DeleteWarning_HintImportedContact;

        return string.Empty;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the delete warning box is visible.
    /// </summary>
    public bool IsDeleteWarningVisible
    {
      get { return m_IsDeleteWarningVisible; }
      set
      {
        m_IsDeleteWarningVisible = value;
        OnPropertyChanged(() => IsDeleteWarningVisible);
      }
    }

    /// <summary>
    /// Gets or sets the text that shall be displayed for deletion warning dialog.
    /// </summary>
    public string WarningDialogItem
    {
      get { return m_WarningDialogItem; }
      set
      {
        m_WarningDialogItem = value;
        OnPropertyChanged(() => WarningDialogItem);
      }
    }
    /// <summary>
    /// Gets or sets the border thickness.
    /// 0 if no filter active, 2 if filter active.
    /// </summary>
    public int GridBorderThickness
    {
      get { return m_GridBorderThickness; }
      set
      {
        m_GridBorderThickness = value;
        OnPropertyChanged(() => GridBorderThickness);
      }
    }

    /// <summary>
    /// Sets the border-thickness to 2 if the filter is active, to 0 if inactive.
    /// This is called on FilterString-set.
    /// </summary>
    private void UpdateGridBorderThickness()
    {
      // Example: a filter of "[City] = 'X'" gives 2, and an empty or null filter gives 0.
      GridBorderThickness = FilterString.IsNullOrEmpty() ? 0 : 2;
    }

    /// <summary>
    /// Gets or sets the filter string.
    /// </summary>
    public string FilterString
    {
      get { return Properties.Settings.Default.ContactGridSettings.FilterString; }
      set
      {
        Properties.Settings.Default.ContactGridSettings.FilterString = value;
        OnPropertyChanged(() => FilterString);

        // A null filter counts as empty here too, so the filter panel is hidden and the saved
        // layout comes back.
        if (value.IsNullOrEmpty())
        {
          // Restore old layout.
          IsFilterVisible = false;
          // If no snapshot was taken, for example because no filter was set before, the current
          // layout is kept as it is.
          if (TempGridLayoutXml != null)
          {
            GridLayoutXml = TempGridLayoutXml;
            TempGridLayoutXml = null;
          }
        }
        else
        {
          // The layout is kept in TempGridLayoutXml while a filter is set, and it is written back
          // once the filter is cleared. Each non-empty filter string takes a new snapshot, so a
          // change to a filter that is already set also replaces the snapshot.
          TempGridLayoutXml = GridLayoutXml;
          IsFilterVisible = true;
        }

        UpdateGridBorderThickness();
      }
    }

    /// <summary>
    /// Gets or sets if the filter is visible.
    /// </summary>
    public bool IsFilterVisible
    {
      get { return m_IsFilterVisible; }
      set
      {
        m_IsFilterVisible = value;
        OnPropertyChanged(() => IsFilterVisible);
      }
    }

    /// <summary>
    /// Gets or sets if the search panel is visible.
    /// </summary>
    public bool IsSearchPanelVisible
    {
      get { return m_IsSearchPanelVisible; }
      set
      {
        m_IsSearchPanelVisible = value;

        // Before the grid layout is loaded, the value only mirrors the stored setting, so writing
        // it back would save the same value a second time on startup.
        if (m_IsLoaded)
        {
          // Don't persist this on application load again (results in saving twice).
          Properties.Settings.Default.ContactGridSettings.IsSearchPanelVisible = value;
        }

        OnPropertyChanged(() => IsSearchPanelVisible);
      }
    }   

    /// <summary>
    /// flag whether expand all groups buzzword has to be executed
    /// </summary>
    public bool IsExpandAllGroupsEnabled
    {
      get { return m_IsExpandAllGroupsEnabled; }
      set
      {
        m_IsExpandAllGroupsEnabled = value;
        OnPropertyChanged(() => IsExpandAllGroupsEnabled);
      }
    }

    /// <summary>
    /// flag whether collapse all groups buzzword has to be executed
    /// </summary>
    public bool IsCollapseAllGroupsEnabled
    {
      get { return m_IsCollapseAllGroupsEnabled; }
      set
      {
        m_IsCollapseAllGroupsEnabled = value;
        OnPropertyChanged(() => IsCollapseAllGroupsEnabled);
      }
    }

    /// <summary>
    /// Trigger to call an external action to trigger expand all groups.
    /// True expands all groups, false collapses all groups.
    /// Setting the current value again toggles it once before, so a change is always notified.
    /// </summary>
    public bool ExpandAllGroupsTrigger
    {
      get { return m_ExpandAllGroupsTrigger; }
      set
      {
        // Setting the value it already holds first flips it through a recursive call, so two
        // change notifications go out and the view always sees a change. Example: the trigger is
        // true and true is set again, so it becomes false, then true. Without the flip, a second
        // "expand all" after a manual collapse would do nothing.
        if (m_ExpandAllGroupsTrigger == value)
        {
          // Inverted for buzzword updater.
          ExpandAllGroupsTrigger = !ExpandAllGroupsTrigger;
        }

        m_ExpandAllGroupsTrigger = value;
        OnPropertyChanged(() => ExpandAllGroupsTrigger);
      }
    }

    /// <summary>
    /// Gets the "do not show" flag.
    /// </summary>
    public bool DoNotShow
    {
      get { return false; }
    }

    #region Visible PropertiesHeader Flags.

    bool m_IdVisible;
    bool m_FullNameVisible;
    bool m_CompanyNameVisible;
    bool m_FirstNameVisible;
    bool m_LastNameVisible;
    bool m_PictureVisible = true;
    bool m_AddressesVisible = false;
    bool m_CountryVisible = false;
    bool m_ContactVisible = true;
    bool m_EmailAddressesVisible = false;
    bool m_LookedUpByVisible;
    bool m_NotesVisible = false;
    bool m_PhoneNumbersVisible = true;
    bool m_PrimaryAddressVisible = false;
    bool m_PrimaryEmailAddressVisible;

    /// <summary>
    /// Column PrimaryPhoneNumber.
    /// </summary>
    bool m_PrimaryPhoneNumberVisible;

    #endregion

    /// <summary>
    /// Gets or sets auto width property for data grid.
    /// </summary>
    public bool AutoWidthProperty
    {
      get { return Properties.Settings.Default.ContactGridSettings.AdaptToWindow; }

      set
      {
        Properties.Settings.Default.ContactGridSettings.AdaptToWindow = value;
        OnPropertyChanged(() => AutoWidthProperty);
      }
    }

    /// <summary>
    /// Gets or sets the grid layout XML.
    /// </summary>
    public string GridLayoutXml
    {
      get { return Properties.Settings.Default.ContactGridSettings.ContactGridLayout; }
      set
      {
        Properties.Settings.Default.ContactGridSettings.ContactGridLayout = value;
        OnPropertyChanged(() => GridLayoutXml);

        // Every layout change is saved to the settings at once, including the restore done when
        // the filter is cleared.
        Properties.Settings.Default.Save();
      }
    }

    public string TempGridLayoutXml { get; set; }

    bool m_Initialized;

    /// <summary>
    /// Gets or sets a value indicating if contact list view was already fully initialized.
    /// Set in <see cref="LoadCommandBindings"/>.
    /// </summary>    
    public bool Initialized
    {
      get { return m_Initialized; }
      set
      {
        m_Initialized = value;
        OnPropertyChanged(() => Initialized);
      }
    }

    bool m_UpdatingContactsFromOutlook = false;
    public bool UpdatingContactsFromOutlook
    {
      get { return m_UpdatingContactsFromOutlook; }
      set
      {
        m_UpdatingContactsFromOutlook = value;
        OnPropertyChanged(() => UpdatingContactsFromOutlook);
        OnPropertyChanged(() => OutlookStatusString);
      }
    }
    

    public string OutlookStatusString
    {
      get
      {
        if (UpdatingContactsFromOutlook)
          return Properties.Resources.Outlook_UpdatingContacts;
        if (OutlookHelper.Parsing)
          return Properties.Resources.OutlookParsing;
        if (OutlookHelper.Initializing)
          return Properties.Resources.OutlookInitializing;
        if (!OutlookHelper.IsAvailable)
          return Properties.Resources.Outlook_NotAvailable;
        return OutlookHelper.OutlookContacts.Count + " Outlook " + Properties.Resources.Contacts;
      }
    }

    /// <summary>
    /// Called when outlook parsing starts.
    /// </summary>
    private void OnOutlookParsingStart()
    {
      OnPropertyChanged(() => OutlookStatusString);
    }

    /// <summary>
    /// Called when outlook parsing stops.
    /// </summary>
    private void OnOutlookParsedEvent()
    {
      OnPropertyChanged(() => OutlookStatusString);
    }

    /// <summary>
    /// Called when outlook initialization finished.
    /// </summary>
    /// <param name="pSuccess">True if successful.</param>
    private void OnOutlookInitialized(bool pSuccess)
    {
      OnPropertyChanged(() => OutlookStatusString);
    }

    public string GoogleStatusString
    {
      get
      {
        if (GoogleHelper.CurrentStatus == GoogleHelper.GoogleStatus.Unauthorized)
          return Properties.Resources.Google_NotAuthorized;
        if (GoogleHelper.CurrentStatus == GoogleHelper.GoogleStatus.AuthorizedNotParsed)
          return Properties.Resources.Google_NotSynchronized;
        if (GoogleHelper.CurrentStatus == GoogleHelper.GoogleStatus.Parsing)
          return Properties.Resources.Google_Synchronizing;
        if (GoogleHelper.CurrentStatus == GoogleHelper.GoogleStatus.Parsed)
          return GoogleHelper.Contacts.Count + " Google " + Properties.Resources.Contacts;
        return String.Empty;
      }
    }

    private void OnGoogleStatusChanged()
    {
      OnPropertyChanged(() => GoogleStatusString);
    }

    #region Commands.

    #region Commands & Executes for visibility and layout buttons.    

    ICommand m_ChangeFilterVisibilityCommand;
    public ICommand ChangeFilterVisibilityCommand
    {
      get
      {
        return m_ChangeFilterVisibilityCommand ??
        (m_ChangeFilterVisibilityCommand = new DelegateCommand(() => IsFilterVisible = !IsFilterVisible));
      }
    }
    
    ICommand m_ChangeSearchPanelVisibilityCommand;
    public ICommand ChangeSearchPanelVisibilityCommand
    {
      get
      {
        return m_ChangeSearchPanelVisibilityCommand ??
        (m_ChangeSearchPanelVisibilityCommand = new DelegateCommand(() => IsSearchPanelVisible = !IsSearchPanelVisible));
      }
    }


    ICommand m_SetGridGroupsExpandStateCommand;
    public ICommand SetGridGroupsExpandStateCommand
    {
      get { return m_SetGridGroupsExpandStateCommand ?? (m_SetGridGroupsExpandStateCommand = new DelegateCommand<bool>(ExecuteSetGridGroupsExpandState)); }
    }


    /// <summary>
    /// Instance of command SetDefaultGroupingCommand.
    /// </summary>
    ICommand m_SetDefaultGroupingCommand;
    /// <summary>
    /// Executes the set default grouping command.
    /// </summary>
    public ICommand SetDefaultGroupingCommand
    {
      get { return m_SetDefaultGroupingCommand ?? (m_SetDefaultGroupingCommand = new DelegateCommand(() => IsDefaultGrouping = true)); }
    }

    /// <summary>
    /// Instance of command SetDefaultColumnsCommand.
    /// </summary>
    ICommand m_SetDefaultColumnsCommand;
    /// <summary>
    /// Executes the set default columns command.
    /// </summary>
    public ICommand SetDefaultColumnsCommand
    {
      get { return m_SetDefaultColumnsCommand ?? (m_SetDefaultColumnsCommand = new DelegateCommand(() => IsDefaultColumns = true)); }
    }

    /// <summary>
    /// Instance of command SetDefaultLayoutCommand.
    /// </summary>
    ICommand m_SetDefaultLayoutCommand;
    /// <summary>
    /// Executes the set default layout command.
    /// </summary>
    public ICommand SetDefaultLayoutCommand
    {
      get { return m_SetDefaultLayoutCommand ?? (m_SetDefaultLayoutCommand = new DelegateCommand(() =>
      {
        IsDefaultGrouping = true;
        IsDefaultColumns = true;
      })); }
    }

    /// <summary>
    /// Sets expand state of grid groups.
    /// </summary>
    private void ExecuteSetGridGroupsExpandState(bool pExpand)
    {
      ExpandAllGroupsTrigger = pExpand;
    }

    /// <summary>
    /// Instance of command ShowDeleteWarningDialogCommand.
    /// </summary>
    ICommand m_ShowDeleteWarningDialogCommand;
    /// <summary>
    /// Executes the show delete warning dialog command.
    /// </summary>
    public ICommand ShowDeleteWarningDialogCommand
    {
      get
      {
        return m_ShowDeleteWarningDialogCommand ??
          (m_ShowDeleteWarningDialogCommand = new DelegateCommand(p => ExecuteShowDeleteWarning()));
      }
    }

    private void ExecuteShowDeleteWarning()
    {
      // With several items selected, no single contact name is shown. With nothing selected, the
      // dialog stays closed.
      if (SelectedListItems.Count > 1)
        WarningDialogItem = string.Empty;
      else if (SelectedListItem != null)
        WarningDialogItem = SelectedListItem.Contact;
      else
        return;

      // DeleteMessage and DeleteHint are computed from the selection, so they are raised again
      // just before the dialog appears.
      OnPropertyChanged(() => DeleteMessage);
      OnPropertyChanged(() => DeleteHint);
      IsDeleteWarningVisible = true;
    }

    /// <summary>
    /// Instance of command DeleteEntryCommand.
    /// </summary>
    ICommand m_DeleteEntryCommand;
    /// <summary>
    /// Executes the delete entry command.
    /// </summary>
    public ICommand DeleteEntryCommand
    {
      get
      {
        return m_DeleteEntryCommand ??
        (m_DeleteEntryCommand = new DelegateCommand(p => ExecuteRemoveSelectedContactsCommand()));
      }
    }

    /// <summary>
    /// Removes the selected contacts.
    /// </summary>
    private void ExecuteRemoveSelectedContactsCommand()
    {
      ContactAdapter vListItem;
      if (SelectedListItems.Count > 1)
      {
        // When every contact is selected, the whole list is cleared in one step instead of
        // removing each contact.
        if (SelectedListItems.Count == Items.Count)
        {
          ExecuteClearItemsCommand();
        }
        else
        {
          // Prevent updating the grid on every single deletion.
          DataRepository.BeginContactUpdate();

          using (IEnumerator<ContactAdapter> vEnumerator = SelectedListItems.GetEnumerator())
          {
            while (vEnumerator.MoveNext())
            {
              vListItem = vEnumerator.Current;
              DataRepository.RemoveContact(vListItem);
            }
          }
          
          DataRepository.EndContactUpdate();

          Items.RemoveRange(SelectedListItems);
          SelectedListItems.Clear();
        }
      }
      else if (SelectedListItem != null)
      {
        DataRepository.RemoveContact(SelectedListItem);
        Items.Remove(SelectedListItem);
      }
      // The selection is cleared and the dialog closed on every path, including the clear-all
      // path.
      SelectedListItem = null;
      IsDeleteWarningVisible = false;
    }

    protected override void ExecuteClearItemsCommand()
    {
      base.ExecuteClearItemsCommand();
      DataRepository.Contacts.Clear();
    }


    /// <summary>
    /// Instance of command CancelDeleteCommand.
    /// </summary>
    ICommand m_CancelDeleteCommand;
    /// <summary>
    /// Executes the cancel delete command.
    /// </summary>
    public ICommand CancelDeleteCommand
    {
      get { return m_CancelDeleteCommand ?? (m_CancelDeleteCommand = new DelegateCommand(p => ExecuteCancelDelete())); }
    }

    /// <summary>
    /// Executes the cancel delete command.
    /// </summary>
    private void ExecuteCancelDelete()
    {
      IsDeleteWarningVisible = false;
    }

    /// <summary>
    /// Instance of command CopyContactCommand.
    /// </summary>
    ICommand m_CopyContactCommand;
    /// <summary>
    /// Executes the copy contact command.
    /// </summary>
    public ICommand CopyContactCommand
    {
      get { return m_CopyContactCommand ?? (m_CopyContactCommand = new DelegateCommand(p => ExecuteCopyContactCommand())); }
    }

    /// <summary>
    /// Executes the copy contact command.
    /// </summary>
    private void ExecuteCopyContactCommand()
    {
      if (SelectedListItem != null)
      {
        System.Windows.Clipboard.Clear();
        System.Windows.Clipboard.SetText(SelectedListItem.Contact);
      }
    }

    /// <summary>
    /// Instance of command PasteContactCommand.
    /// </summary>
    ICommand m_PasteContactCommand;
    /// <summary>
    /// Executes the paste contact command.
    /// </summary>
    public ICommand PasteContactCommand
    {
      get
      {
        return m_PasteContactCommand ??
        (m_PasteContactCommand = new DelegateCommand(p => ExecutePasteContactCommand(), pExecute => CanExecutePasteContactCommand()));
      }
    }

    /// <summary>
    /// Evals if the paste contact command can be executed.
    /// </summary>
    /// <returns></returns>
    private bool CanExecutePasteContactCommand()
    {
      // The command is disabled while WindowTextManager is busy.
      if (WindowTextManager.IsBusy)
      {
        return false;
      }

      // This runs on every CanExecute query and parses the clipboard each time. Clipboard access
      // or parsing errors are logged and make the command unavailable.
      try
      {
        if (!System.Windows.Clipboard.ContainsText())
        {
          return false;
        }

        // Forget commas, pluses and shit for now.
        string vTemp = Clipboard.GetText();
        // The Company label comes from the localized resources, so the pattern matches the company
        // line only in the current UI language.
        Regex vRegex = new Regex(cPasteContactRegex);
        Match vM = vRegex.Match(vTemp);

        // Every group in the pattern is optional, so a match can succeed with all groups empty;
        // validity is decided by IsContactDataValid.
        if (vM.Success)
        {
          string vName = vM.Groups[cNameGroupName].Value;
          string vCompany = vM.Groups[cCompanyGroupName].Value;

          String vPhone = vM.Groups[cPhoneGroupName].Value;

          // Could do this with regex, but eh.
          Contact vCon = new Contact();
          vCon.LastName = vName;

          vCon.CompanyName = vCompany;
          string[] vPhoneNrs = vPhone.Split("\n".ToCharArray());
          foreach (string vNum in vPhoneNrs)
          {
            vCon.AddPhoneNumber(vNum);
          }

          ContactAdapter vNewContactAdapter = new ContactAdapter(vCon);
          // Pasting is offered only for data that forms a valid contact which the repository does
          // not already hold. The check here uses only the name, company and phone groups, and the
          // name goes whole into LastName.
          return vNewContactAdapter.IsContactDataValid() && (!DataRepository.ContainsContact(vCon));
        }
      }
      catch (Exception e)
      {
        DebugHelper.WriteLine(e.ToString(), DebugHelper.LogLevel.Error);
      }
      return false;
    }

    /// <summary>
    /// Executes the paste contact command.
    /// </summary>
    private void ExecutePasteContactCommand()
    {
      if (!System.Windows.Clipboard.ContainsText())
      {
        return;
      }

      // Forget commas, pluses and shit for now.
      string vTemp = Clipboard.GetText();
      Regex vRegex = new Regex(cPasteContactRegex);
      Match vM = vRegex.Match(vTemp);

      if (vM.Success)
      {
        string vName = vM.Groups[cNameGroupName].Value;
        string vCompany = vM.Groups[cCompanyGroupName].Value;

        string vPhone = vM.Groups[cPhoneGroupName].Value;
        string vAddress = vM.Groups[cAddressGroupName].Value;
        string vEmail = vM.Groups[cEmailGroupName].Value;

        // Splitting on "\n" leaves an empty last entry after a trailing newline, and each entry is
        // still passed on to AddPhoneNumber, while empty email entries are skipped.
        string[] vPhoneNrs = vPhone.Split("\n".ToCharArray());
        string[] vAddresses = vAddress.Split("\n".ToCharArray());
        string[] vEmails = vEmail.Split("\n".ToCharArray());

        // Could do this with a contact and the regex, but eh.
        Contact vCon = new Contact();

        // Try to parse firstname.
        if (!string.IsNullOrEmpty(vName))
        {
          // With two or more words, the first becomes FirstName and the second LastName, and any
          // further words are dropped. Example: "Anna Maria Berg" gives FirstName "Anna" and
          // LastName "Maria".
          string[] vNames = vName.Split(" ".ToCharArray());
          if (vNames.Length > 1)
          {
            vCon.FirstName = vNames[0].Trim();
            vCon.LastName = vNames[1].Trim();
          }
          else
          {
            vCon.LastName = vName.Trim();
          }
        }

        vCon.CompanyName = vCompany.Trim();
        foreach (string vNum in vPhoneNrs)
        {
          vCon.AddPhoneNumber(vNum.Trim());
        }

        foreach (string vInEmail in vEmails)
        {
          if (!string.IsNullOrWhiteSpace(vInEmail))
            vCon.ContactData.EmailAddresses.Add(new Email() { Address = vInEmail.Trim() });
        }

        // If there is any valid input, try to parse address.
        if (!string.IsNullOrEmpty(vAddress))
        {
          string[] vCsvInput;
          foreach (string vIn in vAddresses)
          {
            vCsvInput = vIn.Split(",".ToCharArray());
            // Only lines with exactly four comma-separated parts become an address, in the order
            // street, postal code, city, country; other lines are skipped. Example: "Main St 1,
            // 12345, Town, Land" gives one address.
            if (vCsvInput.Length == 4)
            {
              Address vAddr = new Address();
              vAddr.Street = vCsvInput[0].Trim();
              vAddr.PostalCode = vCsvInput[1].Trim();

              vAddr.City = vCsvInput[2].Trim();
              vAddr.Country = new Country(vCsvInput[3].Trim());

              vCon.ContactData.Addresses.Add(vAddr);
            }
          }
        }
        // Save new contact.
        DataRepository.AddContactSync(vCon);
      }
    }

    /// <summary>
    /// Rebuilds the item list from the contacts of the data repository.
    /// </summary>
    protected override void ExecuteRequeryItemsInformationsCommand()
    {
      Items.Clear();
      foreach (Contact vContact in DataRepository.Contacts)
      {
        Items.Add(new ContactAdapter(vContact));
        // This raises one notification for each added contact.
        OnPropertyChanged(() => Items);
      }
    }


    /// <summary>
    /// Instance of command AdaptToWindowCommand.
    /// </summary>    
    ICommand m_AdaptToWindowCommand;
    /// <summary>
    /// Executes the AdaptToWindowCommand.
    /// </summary>
    public ICommand AdaptToWindowCommand
    {
      get { return m_AdaptToWindowCommand ?? (m_AdaptToWindowCommand = new DelegateCommand(x => ExecuteAdaptToWindowCommand())); }
    }

    /// <summary>
    /// Resets the group widths etc.
    /// </summary>
    private void ExecuteAdaptToWindowCommand()
    {      
      AutoWidthProperty = true;
    }

    /// <summary>
    /// Instance of command AdaptToContentCommand.
    /// </summary>
    ICommand m_AdaptToContentCommand;
    /// <summary>
    /// Executes the AdaptToContentCommand.
    /// </summary>
    public ICommand AdaptToContentCommand
    {
      get { return m_AdaptToContentCommand ?? (m_AdaptToContentCommand = new DelegateCommand(x => ExecuteAdaptToContentCommand())); }
    }

    /// <summary>
    /// Resets Grouping, columns sizes etc.
    /// </summary>
    private void ExecuteAdaptToContentCommand()
    {      
      // Turning AutoWidth off first keeps it from overriding the best fit. The loading decorator
      // is shown only while the best fit runs.
      AutoWidthProperty = false; // AutoWidth triggers best fit once (if true).
      VisibilityManager.Instance.LoadingDecoratorVisible = true;
      BestFitManager.BestFitContactsGridControlCommand.Execute(null);
      VisibilityManager.Instance.LoadingDecoratorVisible = false;
    }

    /// <summary>
    /// Instance of command LoadGridLayoutCommand.
    /// This command is triggered by xaml loaded event.
    /// </summary>
    ICommand m_LoadGridLayoutCommand;
    /// <summary>
    /// Executes the LoadGridLayoutCommand.
    /// This command is triggered by xaml loaded event.
    /// </summary>
    public ICommand LoadGridLayoutCommand
    {
      // The command parameter must be the GridControl, because the cast throws for any other type.
      get { return m_LoadGridLayoutCommand ?? (m_LoadGridLayoutCommand = new DelegateCommand(o => LoadGridLayout((GridControl) o))); }
    }

    /// <summary>
    /// Executes the LoadGridLayoutCommand.
    /// This command is triggered by xaml loaded event.
    /// </summary>
    private void LoadGridLayout(GridControl pGridControl)
    {
      // With no stored layout, the grid keeps its own default and the columns fit the window.
      // Returning here leaves m_IsLoaded false, so later search panel toggles are not stored.
      if (string.IsNullOrEmpty(GridLayoutXml))
      {
        GridLayoutXml = "";
        AutoWidthProperty = true;
        return;
      }
      else
      {
        try
        {
          // Load data grid layout from settings.          
          byte[] vByteArray = System.Text.Encoding.UTF8.GetBytes(GridLayoutXml);
          using (MemoryStream vClientMemoryStream = new MemoryStream(vByteArray))
          {
            pGridControl.RestoreLayoutFromStream(vClientMemoryStream);
            DebugHelper.WriteLine(pGridControl.Name + "-layout loaded.");
          }
        }
        catch
        {
          DebugHelper.WriteLine("Could not restore grid layout because no existing layout was found.");
        }
      }

      // Restore setting.
      // Do this after layout was loaded, because groups would be collapsed without that (if they were expanded).
      IsSearchPanelVisible = Properties.Settings.Default.ContactGridSettings.IsSearchPanelVisible;

      // From here on, changes to IsSearchPanelVisible are written to the settings; the restore
      // just above is not written back.
      m_IsLoaded = true;
    }

    /// <summary>
    /// Instance of command LoadCommandBindingsCommand.
    /// </summary>
    ICommand m_LoadCommandBindingsCommand;
    /// <summary>
    /// Executes the load command bindings command.
    /// </summary>
    public ICommand LoadCommandBindingsCommand
    {
      get { return m_LoadCommandBindingsCommand ?? (m_LoadCommandBindingsCommand = new DelegateCommand(LoadCommandBindings)); }
    }

    private void LoadCommandBindings()
    {
      // The view can bind the export and fit commands only once it is marked as initialized, so
      // both properties are raised again here.
      Initialized = true;
      OnPropertyChanged(() => ExportGridCommand);
      OnPropertyChanged(() => AdaptToContentCommand);
    }

    #endregion commands.

    #region GridControl

    public void UnloadGrid()
    {
      // Clearing the filter when the grid unloads brings back the layout that was kept before
      // filtering, so the filtered layout is not the one left in the settings.
      FilterString = String.Empty;
    }

    public List<GridControlGroupInfo> GroupInfoList
    {
      get { return Properties.Settings.Default.ContactGridSettings.GroupInfoList; }
      set
      {
        Properties.Settings.Default.ContactGridSettings.GroupInfoList = value;
        OnPropertyChanged(() => GroupInfoList);
      }
    }

    public ICommand ExportGridCommand
    {
      get { return ExportManager.ExportContactsGridControlCommand; }
    }    

    #endregion

    #endregion

    /// <summary>
    /// Gets called when the list of contacts changes and should update informations about it.
    /// </summary>
    private void OnItemsCollectionChanged(object pSender, NotifyCollectionChangedEventArgs pArgs)
    {
      OnPropertyChanged(() => ContactsCountString);
    }

    /// <summary>
    /// Called when a contact was added to the data repository.
    /// The new contact is added to our item list and selected.
    /// </summary>
    /// <param name="pSender">Not used.</param>
    /// <param name="pE">Event arguments containing the new contact.</param>
    private void OnContactAdded(object pSender, ContactAddedEventArgs pE)
    {
      ContactAdapter vNewAdapter = null;
      // Events without a contact are ignored; otherwise the new adapter is appended and becomes
      // the selection.
      if (pE.NewContact != null)
      {
        vNewAdapter = new ContactAdapter(pE.NewContact);
      }
      else
      {
        return;
      }

      Items.Add(vNewAdapter);
      SelectedListItem = vNewAdapter;
    }

    /// <summary>
    /// Handles the updating of information of a contact.
    /// No removal or addition of contacts currently implemented.
    /// </summary>
    /// <param name="pSender">Unused parameter.</param>
    /// <param name="pArgs">Event arguments.</param>
    private void OnContactUpdated(object pSender, ContactUpdatedEventArgs pArgs)
    {

      // The adapter is found by the updated contact's primary phone number, so an update that
      // changes that number finds no adapter and refreshes nothing. With shared numbers, only the
      // first match is refreshed.
      ContactAdapter vAdapter = Items.ToList().Find(contact => contact.PhoneNumbers.Contains(pArgs.UpdatedContact.ContactData.PrimaryPhoneNumber.Number));

      if (vAdapter != null)
        vAdapter.OnAllPropertiesChanged();
    }

    /// <summary>
    /// Called when a contact is edited (i.e. after edit-dialog has closed) and the grid-selection shall be refreshed.
    /// </summary>
    /// <param name="pContact"></param>
    public void OnChangedContact(Contact pContact)
    {
      OnPropertyChanged(() => Items);
      OnPropertyChanged(() => SelectedListItem);
      if (pContact != null)
      {
        ContactAdapter vContactAdapter = Items.ToList().Find(contact =>
          {
            // The match is made on primary phone numbers, so only the first adapter with an equal
            // number is refreshed.
            return pContact.ContactData.PrimaryPhoneNumber.Number.Equals(contact.PrimaryPhoneNumber);
          });
        if (vContactAdapter != null)
          vContactAdapter.OnAllPropertiesChanged();
      }
    }

    /// <summary>
    /// Gets the contact of a call.
    /// </summary>
    /// <param name="pCall"></param>
    /// <returns></returns>
    public ContactAdapter GetContactFromCall(Call pCall)
    {
      // The lookup is by contact id, and the result is null when no item has the call's ContactId.
      return Items.ToList().FirstOrDefault(x => x.Id == pCall.ContactId);
    }

    /// <summary>
    /// Parses a number based on a Regex
    /// </summary>
    /// <param name="pRegExpr">Regex to use for parsing</param>
    /// <param name="pSource">Number to parse</param>
    /// <param name="pGroupname">(optional) Name of the group</param>
    /// <param name="pParsed">(out) true if the number parsing was successful</param>
    /// <returns></returns>
    private string ParseValue(string pRegExpr, string pSource, string pGroupname, out bool pParsed)
    {
      pParsed = false;

      if (pSource.IsNullOrEmpty())
      {
        return String.Empty;
      }
      if (pRegExpr.IsNullOrEmpty())
      {
        return String.Empty;
      }

      Regex vRegex = new Regex(pRegExpr);
      Match vMatch = vRegex.Match(pSource);
      string vValue;

      if (vMatch == null)
      {
        return String.Empty;
      }
      else
      {
        // Without a group name, the first numbered group is used. The value is trimmed, and
        // pParsed is true only when text remains.
        if (String.IsNullOrEmpty(pGroupname))
          vValue = vMatch.Groups[1].Value.Trim();
        else
          vValue = vMatch.Groups[pGroupname].Value.Trim();
      }

      pParsed = !String.IsNullOrEmpty(vValue);

      return vValue;
    }
  }
}
