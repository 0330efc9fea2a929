/*
 * Backs the call journal grid by wrapping each Call from the DataRepository in a CallAdapter and
 * keeping that Items list in step with the repository's call and contact events. Grid layout,
 * filter text, column width mode and search panel visibility live in
 * Settings.Default.JournalGridSettings, which the constructor fills with defaults when none are
 * stored. The view runs LoadGridLayoutCommand with its GridControl to restore the saved layout,
 * and only after that are search panel changes written back to settings. While
 * SelectMostRecentCall is on, the newest call is selected, and the selection is held back until
 * the journal view is shown. Deletion is two-step: ShowDeleteWarningDialogCommand opens a
 * confirmation, and DeleteEntryCommand or CancelDeleteCommand closes it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.Core;
using SmartCallMonitorApplication.Core.CollectionListView;
using SmartCallMonitorApplication.Core.Helper;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.DataAccess.DataEventArgs;
using SmartCallMonitorApplication.GUI.MainWindow.Misc;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;
using Jam.ExtensionMethods;
using Jam.Reflection;
using Jam.UI.Commands;
using System.Diagnostics;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.Core.Converter.Base;
using SmartCallMonitorApplication.Core.Enums;
using SmartCallMonitorApplication.Core.Settings;
using SmartCallMonitorApplication.GUI.MainWindow.Switchboard;
using SmartCallMonitorApplication.GUI.MainWindow.TabControl;
using SmartCallMonitorApplication.Properties;
using Jam.TemplateEngine;
using GridControl = DevExpress.Xpf.Grid.GridControl;

namespace SmartCallMonitorApplication.GUI.MainWindow.Journal
{
    /// <summary>
    /// Items, SelectedListItem, SelectedListItems and DataRepository are inherited from
    /// BaseListViewModel; this class adds the journal-specific layout state, commands and
    /// repository event handling.
    /// </summary>
    public class JournalListViewModel : BaseListViewModel<CallAdapter, Call>
    {
        /// <summary>
        /// Prepares settings first, then loads the existing calls, and only then subscribes to
        /// repository events, so calls already present are not added twice through OnCallAdded.
        /// </summary>
        public JournalListViewModel(DataRepository pDataRepository) : base(pDataRepository)
        {
            // Reloading re-reads the stored settings, so the null check below sees what was
            // persisted rather than any in-memory value.
            Settings.Default.Reload();
            if (Settings.Default.JournalGridSettings == null)
            {
                Settings.Default.JournalGridSettings = new JournalGridSettings();

                // The default column list is every public instance property of JournalGridSettings
                // that ReflectionUtils.IsBrowsable accepts, minus IsInDesignMode and
                // ColumnHeaderNames themselves, in the order reflection returns them.
                foreach (PropertyInfo propertyInfo in typeof(JournalGridSettings).GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(pProp => !pProp.Name.Equals("IsInDesignMode") && !pProp.Name.Equals("ColumnHeaderNames") &&
                    ReflectionUtils.IsBrowsable(pProp)))
                {
                    Settings.Default.JournalGridSettings.ColumnHeaderNames.Add(propertyInfo.Name);
                }
                Settings.Default.JournalGridSettings.IsSearchpanelVisible = true;
                // Saving right away means the next start finds non-null settings and skips this
                // default block.
                Settings.Default.Save();
            }

            // Null entries are skipped. Adapters are added in repository order, which is why the
            // last one is treated as the most recent call below.
            foreach (Call call in DataRepository.Calls)
            {
                if (call != null)
                {
                    var adapter = new CallAdapter(call);
                    Items.Add(adapter);
                }
            }

            if (Items.Count > 0)
            {
                // With an empty repository nothing is selected and MostRecentCall stays null until
                // the first CallAdded event.
                SelectedListItem = MostRecentCall = Items.Last();
            }

            DataRepository.CallAdded += OnCallAdded;
            DataRepository.CallRemoved += OnCallRemoved;
            DataRepository.ContactAdded += OnContactAdded;
            DataRepository.ContactUpdated += OnContactUpdated;
            DataRepository.CallFinished += OnCallFinished;
            DataRepository.CallInformationUpdated += OnCallInformationUpdated;

            // The collection handler only refreshes the calls count text; row contents are
            // refreshed by the individual event handlers.
            Items.CollectionChanged += OnItemsCollectionChanged;
        }

        // -----------
        // Properties
        // -----------

        #region Data Layout Properties
        // ReSharper disable PossibleInvalidOperationException

        private bool m_IsDefaultColumns;

        /// <summary>
        /// Set to true by SetDefaultColumnsCommand and SetDefaultLayoutCommand. The setter raises a
        /// change notification on every assignment, whether the value changed or not.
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

        private bool m_IsDefaultGrouping;

        public bool IsDefaultGrouping
        {
            get { return m_IsDefaultGrouping; }
            // Groups are expanded only when the previous value was false. For example, false to
            // true fires ExpandAllGroupsTrigger, while a second assignment of true does not.
            set
            {
                bool oldValue = m_IsDefaultGrouping;
                m_IsDefaultGrouping = value;

                OnPropertyChanged(() => IsDefaultGrouping);

                if (!oldValue) ExpandAllGroupsTrigger = true;
            }
        }

        /// <summary>
        /// A constant false value that the view can bind to.
        /// </summary>
        public bool DoNotShow
        {
            get { return false; }
        }

        /// <summary>
        /// This and the following column visibility flags are plain fields of this instance and are
        /// not written to settings here. Six of them start true: time data, picture, called number,
        /// call info, call direction and contact.
        /// </summary>
        private bool m_TimeDataVisible = true;

        public bool TimeDataVisible
        {
            get { return m_TimeDataVisible; }
            set
            {
                m_TimeDataVisible = value;
                OnPropertyChanged(() => TimeDataVisible);
            }
        }

        private bool m_IdVisible;

        public bool IdVisible
        {
            get { return m_IdVisible; }
            set
            {
                m_IdVisible = value;
                OnPropertyChanged(() => IdVisible);
            }
        }

        private bool m_FullNameVisible;

        public bool FullNameVisible
        {
            get { return m_FullNameVisible; }
            set
            {
                m_FullNameVisible = value;
                OnPropertyChanged(() => FullNameVisible);
            }
        }

        private bool m_FirstNameVisible;

        public bool FirstNameVisible
        {
            get { return m_FirstNameVisible; }
            set
            {
                m_FirstNameVisible = value;
                OnPropertyChanged(() => FirstNameVisible);
            }
        }

        private bool m_LastNameVisible;

        public bool LastNameVisible
        {
            get { return m_LastNameVisible; }
            set
            {
                m_LastNameVisible = value;
                OnPropertyChanged(() => LastNameVisible);
            }
        }

        private bool m_PictureVisible = true;

        public bool PictureVisible
        {
            get { return m_PictureVisible; }
            set
            {
                m_PictureVisible = value;
                OnPropertyChanged(() => PictureVisible);
            }
        }

        private bool m_AddressesVisible;

        public bool AddressesVisible
        {
            get { return m_AddressesVisible; }
            set
            {
                m_AddressesVisible = value;
                OnPropertyChanged(() => AddressesVisible);
            }
        }

        private bool m_CallDurationVisible;

        public bool CallDurationVisible
        {
            get { return m_CallDurationVisible; }
            set
            {
                m_CallDurationVisible = value;
                OnPropertyChanged(() => CallDurationVisible);
            }
        }

        private bool m_CalledNumberVisible = true;

        public bool CalledNumberVisible
        {
            get { return m_CalledNumberVisible; }
            set
            {
                m_CalledNumberVisible = value;
                OnPropertyChanged(() => CalledNumberVisible);
            }
        }

        private bool m_RedirectingNumberVisible;

        public bool RedirectingNumberVisible
        {
            get { return m_RedirectingNumberVisible; }
            set
            {
                m_RedirectingNumberVisible = value;
                OnPropertyChanged(() => RedirectingNumberVisible);
            }
        }

        private bool m_CallEndTimeVisible;

        public bool CallEndTimeVisible
        {
            get { return m_CallEndTimeVisible; }
            set
            {
                m_CallEndTimeVisible = value;
                OnPropertyChanged(() => CallEndTimeVisible);
            }
        }

        private bool m_CallInfoVisible = true;

        public bool CallInfoVisible
        {
            get { return m_CallInfoVisible; }
            set
            {
                m_CallInfoVisible = value;
                OnPropertyChanged(() => CallInfoVisible);
            }
        }

        private bool m_CallingLineVisible;

        public bool CallingLineVisible
        {
            get { return m_CallingLineVisible; }
            set
            {
                m_CallingLineVisible = value;
                OnPropertyChanged(() => CallingLineVisible);
            }
        }

        private bool m_CallLineNameVisible;

        public bool CallLineNameVisible
        {
            get { return m_CallLineNameVisible; }
            set
            {
                m_CallLineNameVisible = value;
                OnPropertyChanged(() => CallLineNameVisible);
            }
        }

        private bool m_CallStartTimeVisible;

        public bool CallStartTimeVisible
        {
            get { return m_CallStartTimeVisible; }
            set
            {
                m_CallStartTimeVisible = value;
                OnPropertyChanged(() => CallStartTimeVisible);
            }
        }

        private bool m_CallStatusVisible;

        public bool CallStatusVisible
        {
            get { return m_CallStatusVisible; }
            set
            {
                m_CallStatusVisible = value;
                OnPropertyChanged(() => CallStatusVisible);
            }
        }

        private bool m_CallTypeVisible;

        public bool CallTypeVisible
        {
            get { return m_CallTypeVisible; }
            set
            {
                m_CallTypeVisible = value;
                OnPropertyChanged(() => CallTypeVisible);
            }
        }

        private bool m_CallDirectionVisible = true;

        public bool CallDirectionVisible
        {
            get { return m_CallDirectionVisible; }
            set
            {
                m_CallDirectionVisible = value;
                OnPropertyChanged(() => CallDirectionVisible);
            }
        }

        private bool m_CompanyNameVisible;

        public bool CompanyNameVisible
        {
            get { return m_CompanyNameVisible; }
            set
            {
                m_CompanyNameVisible = value;
                OnPropertyChanged(() => CompanyNameVisible);
            }
        }

        private bool m_ContactVisible = true;

        public bool ContactVisible
        {
            get { return m_ContactVisible; }
            set
            {
                m_ContactVisible = value;
                OnPropertyChanged(() => ContactVisible);
            }
        }

        private bool m_EmailAddressesVisible;

        public bool EmailAddressesVisible
        {
            get { return m_EmailAddressesVisible; }
            set
            {
                m_EmailAddressesVisible = value;
                OnPropertyChanged(() => EmailAddressesVisible);
            }
        }

        private bool m_LookedUpByVisible;

        public bool LookedUpByVisible
        {
            get { return m_LookedUpByVisible; }
            set
            {
                m_LookedUpByVisible = value;
                OnPropertyChanged(() => LookedUpByVisible);
            }
        }

        private bool m_NotesVisible;

        public bool NotesVisible
        {
            get { return m_NotesVisible; }
            set
            {
                m_NotesVisible = value;
                OnPropertyChanged(() => NotesVisible);
            }
        }

        private bool m_PhoneNumbersVisible;

        public bool PhoneNumbersVisible
        {
            get { return m_PhoneNumbersVisible; }
            set
            {
                m_PhoneNumbersVisible = value;
                OnPropertyChanged(() => PhoneNumbersVisible);
            }
        }

        private bool m_PrimaryAddressVisible;

        public bool PrimaryAddressVisible
        {
            get { return m_PrimaryAddressVisible; }
            set
            {
                m_PrimaryAddressVisible = value;
                OnPropertyChanged(() => PrimaryAddressVisible);
            }
        }

        private bool m_CountryVisible;

        public bool CountryVisible
        {
            get { return m_CountryVisible; }
            set
            {
                m_CountryVisible = value;
                OnPropertyChanged(() => CountryVisible);
            }
        }

        private bool m_PrimaryEmailAddressVisible;

        public bool PrimaryEmailAddressVisible
        {
            get { return m_PrimaryEmailAddressVisible; }
            set
            {
                m_PrimaryEmailAddressVisible = value;
                OnPropertyChanged(() => PrimaryEmailAddressVisible);
            }
        }

        private bool m_PrimaryPhoneNumberVisible;

        public bool PrimaryPhoneNumberVisible
        {
            get { return m_PrimaryPhoneNumberVisible; }
            set
            {
                m_PrimaryPhoneNumberVisible = value;
                OnPropertyChanged(() => PrimaryPhoneNumberVisible);
            }
        }

        private bool m_TimeOfCallVisible;

        public bool TimeOfCallVisible
        {
            get { return m_TimeOfCallVisible; }
            set
            {
                m_TimeOfCallVisible = value;
                OnPropertyChanged(() => TimeOfCallVisible);
            }
        }

        private bool m_IsDeleteWarningDialogVisible;

        public bool IsDeleteWarningDialogVisible
        {
            get { return m_IsDeleteWarningDialogVisible; }
            set
            {
                m_IsDeleteWarningDialogVisible = value;
                OnPropertyChanged(() => IsDeleteWarningDialogVisible);
            }
        }

        /// <summary>
        /// Computed from the current selection and without a notification of its own.
        /// ExecuteShowDeleteWarning raises the change just before opening the dialog, so the text
        /// matches the selection at that moment.
        /// </summary>
        public string DeleteMessage
        {
            get
            {
                return SelectedListItems.Count > 1 ?
                    Resources.Journal_DeleteEntriesMessage :
                    Resources.Journal_DeleteEntryMessage;
            }
        }

        private string m_WarningDialogItem;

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
        /// Example: with 12 adapters in Items this yields "12 " followed by Resources.Calls.
        /// OnItemsCollectionChanged raises the change whenever Items changes.
        /// </summary>
        public string CallsCountString
        {
            get { return Items.Count + " " + Resources.Calls; }
        }

        private bool m_SelectMostRecentCall = true;

        /// <summary>
        /// Turning this on jumps the selection to MostRecentCall at once. The notification is
        /// raised for SelectedListItem rather than for this property.
        /// </summary>
        public bool SelectMostRecentCall
        {
            get { return m_SelectMostRecentCall; }
            set
            {
                m_SelectMostRecentCall = value;
                if (value) SelectedListItem = MostRecentCall;
                OnPropertyChanged(() => SelectedListItem);
            }
        }

        /// <summary>
        /// Set by OnCallAdded when a call arrives while another view is shown, and cleared by
        /// OnViewChanged once the journal becomes visible and the deferred selection is applied.
        /// </summary>
        private bool m_UpdateMostRecentCallPending;

        private int m_GridBorderThickness;

        /// <summary>
        /// A value of 2 while a filter is active and 0 otherwise, recomputed by
        /// UpdateGridBorderThickness after each FilterString change.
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
        /// Stays false until LoadGridLayout has run its restore path. While false,
        /// IsSearchPanelVisible changes are kept out of the settings.
        /// </summary>
        private bool m_IsLoaded;
        private bool m_IsFilterVisible;

        private void UpdateGridBorderThickness()
        {
            GridBorderThickness = FilterString.IsNullOrEmpty() ? 0 : 2;
        }

        /// <summary>
        /// Stored in JournalGridSettings and not saved here. Setting a filter also snapshots the
        /// grid layout so that clearing the filter can bring it back.
        /// </summary>
        public string FilterString
        {
            get { return Settings.Default.JournalGridSettings.FilterString; }
            set
            {
                Settings.Default.JournalGridSettings.FilterString = value;
                OnPropertyChanged(() => FilterString);

                // Clearing the filter hides the filter panel and restores the layout captured when
                // the filter was set. The snapshot is then dropped, so clearing a second time
                // restores nothing.
                if (value.IsNullOrEmpty())
                {
                    IsFilterVisible = false;
                    if (TempGridLayoutXml != null)
                    {
                        GridLayoutXml = TempGridLayoutXml;
                    }
                    TempGridLayoutXml = null;
                }
                else
                {
                    // Every non-empty assignment overwrites the snapshot. Going from filter "A" to
                    // filter "B" therefore stores the layout current at "B", not the one from
                    // before "A".
                    TempGridLayoutXml = GridLayoutXml;
                    IsFilterVisible = true;
                }

                UpdateGridBorderThickness();
            }
        }

        public bool IsFilterVisible
        {
            get { return m_IsFilterVisible; }
            set
            {
                m_IsFilterVisible = value;
                OnPropertyChanged(() => IsFilterVisible);
            }
        }

        private bool m_IsSearchPanelVisible;

        public bool IsSearchPanelVisible
        {
            get { return m_IsSearchPanelVisible; }
            set
            {
                m_IsSearchPanelVisible = value;
                
                // Before the layout is loaded, values pushed in by bindings during startup do not
                // overwrite the stored setting. LoadGridLayout applies the stored value first and
                // then sets m_IsLoaded.
                if (m_IsLoaded)
                {
                    Settings.Default.JournalGridSettings.IsSearchpanelVisible = value;
                }

                OnPropertyChanged(() => IsSearchPanelVisible);
            }
        }

        private CallAdapter m_MostRecentCall;

        public CallAdapter MostRecentCall
        {
            get { return m_MostRecentCall; }
            set
            {
                m_MostRecentCall = value;
                OnPropertyChanged(() => MostRecentCall);
            }
        }

        private bool m_IsExpandAllGroupsEnabled;

        public bool IsExpandAllGroupsEnabled
        {
            get { return m_IsExpandAllGroupsEnabled; }
            set
            {
                m_IsExpandAllGroupsEnabled = value;
                OnPropertyChanged(() => IsExpandAllGroupsEnabled);
            }
        }

        private bool m_IsCollapseAllGroupsEnabled;

        public bool IsCollapseAllGroupsEnabled
        {
            get { return m_IsCollapseAllGroupsEnabled; }
            set
            {
                m_IsCollapseAllGroupsEnabled = value;
                OnPropertyChanged(() => IsCollapseAllGroupsEnabled);
            }
        }

        private bool m_ExpandAllGroupsTrigger;

        /// <summary>
        /// Assigning the value it already holds flips it to the opposite and then back through a
        /// recursive call, so each request produces a change notification. Trace: with true held,
        /// assigning true sets false (notify), then true (notify).
        /// </summary>
        public bool ExpandAllGroupsTrigger
        {
            get { return m_ExpandAllGroupsTrigger; }
            set
            {
                if (m_ExpandAllGroupsTrigger == value)
                {
                    ExpandAllGroupsTrigger = !ExpandAllGroupsTrigger;
                }

                m_ExpandAllGroupsTrigger = value;

                OnPropertyChanged(() => ExpandAllGroupsTrigger);
            }
        }

        /// <summary>
        /// Backed by the AdaptToWindow setting. Unlike GridLayoutXml, assigning it does not call
        /// Settings.Default.Save.
        /// </summary>
        public bool AutoWidthProperty
        {
            get { return Settings.Default.JournalGridSettings.AdaptToWindow; }
            set
            {
                Settings.Default.JournalGridSettings.AdaptToWindow = value;
                OnPropertyChanged(() => AutoWidthProperty);
            }
        }

        /// <summary>
        /// Every assignment saves all settings at once, including FilterString and AdaptToWindow
        /// changes made earlier.
        /// </summary>
        public string GridLayoutXml
        {
            get { return Settings.Default.JournalGridSettings.JournalGridLayout; }
            set
            {
                Settings.Default.JournalGridSettings.JournalGridLayout = value;
                OnPropertyChanged(() => GridLayoutXml);

                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Holds the layout captured by FilterString when a filter is applied. It is null when no
        /// filter snapshot is pending.
        /// </summary>
        public string TempGridLayoutXml { get; set; }

        public List<GridControlGroupInfo> GroupInfoList
        {
            get { return Settings.Default.JournalGridSettings.GroupInfoList; }
            set
            {
                Settings.Default.JournalGridSettings.GroupInfoList = value;
                OnPropertyChanged(() => GroupInfoList);
            }
        }

        private bool m_Initialized;

        /// <summary>
        /// Set by LoadCommandBindings. It is never reset within this class.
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

        // ReSharper restore PossibleInvalidOperationException
        #endregion

        #region Command Properties

        private ICommand m_OnCustomColumnSort;

        /// <summary>
        /// The command is created on first read and cached, so the view always binds to the same
        /// instance.
        /// </summary>
        public ICommand OnCustomColumnSort
        {
            get
            {
                return m_OnCustomColumnSort
                       ?? (m_OnCustomColumnSort = new DelegateCommand<CustomColumnSortEventArgs>(
                           ExecuteOnCustomColumnSort));
            }
        }

        /// <summary>
        /// Only two columns get custom ordering. For any other column Handled stays false and the
        /// grid applies its default sort.
        /// </summary>
        private void ExecuteOnCustomColumnSort(CustomColumnSortEventArgs args)
        {
            if (args.Column.FieldName == "CallEndTimeString")
            {
                DateTime start;
                // Both cell values are parsed from their string form with the current culture, so
                // the displayed end time text must be parseable for ordering by date.
                bool isStart = DateTime.TryParse(args.Value1.ToString(), out start);
                DateTime end;
                bool isEnd = DateTime.TryParse(args.Value2.ToString(), out end);

                // An unparseable first value sorts after the second, and an unparseable second
                // value sorts after a parseable first one. When both parse, an earlier time sorts
                // first and equal times give 1.
                if (!isStart)
                {
                    args.Result = 1;
                }
                else if (!isEnd)
                {
                    args.Result = -1;
                }
                else if (start < end)
                {
                    args.Result = -1;
                }
                else
                {
                    args.Result = 1;
                }

                args.Handled = true;
                return;
            }

            if (args.Column.FieldName == "TimeData")
            {
                // Rows are read from the list source by index and cast with as, so each row is
                // expected to be a CallAdapter.
                CallAdapter row1 = args.Source.GetRow(args.ListSourceRowIndex1) as CallAdapter;
                CallAdapter row2 = args.Source.GetRow(args.ListSourceRowIndex2) as CallAdapter;

                // The TimeData column is ordered by the start date time rather than by its
                // displayed value. Equal start times give 1.
                if (row1.CallStartDateTime < row2.CallStartDateTime)
                {
                    args.Result = -1;
                }
                else
                {
                    args.Result = 1;
                }

                args.Handled = true;
            }
        }

        #endregion

        #region Commands

        #region ChangeFilterVisibilityCommand

        private ICommand m_ChangeFilterVisibilityCommand;

        /// <summary>
        /// Toggles only the filter panel's visibility; FilterString and the saved layout are left
        /// unchanged.
        /// </summary>
        public ICommand ChangeFilterVisibilityCommand
        {
            get
            {
                return m_ChangeFilterVisibilityCommand ??
                       (m_ChangeFilterVisibilityCommand = new DelegateCommand(() =>
                           {
                               IsFilterVisible = !IsFilterVisible;
                           }));
            }
        }

        #endregion

        #region ChangeSearchPanelVisibilityCommand

        private ICommand m_ChangeSearchPanelVisibilityCommand;

        /// <summary>
        /// The toggled value reaches settings only after LoadGridLayout has set m_IsLoaded.
        /// </summary>
        public ICommand ChangeSearchPanelVisibilityCommand
        {
            get
            {
                return m_ChangeSearchPanelVisibilityCommand ??
                       (m_ChangeSearchPanelVisibilityCommand = new DelegateCommand(() => { IsSearchPanelVisible = !IsSearchPanelVisible; }));
            }
        }

        #endregion

        #region SetGridGroupsExpandStateCommand

        private ICommand m_SetGridGroupsExpandStateCommand;

        public ICommand SetGridGroupsExpandStateCommand
        {
            get
            {
                return m_SetGridGroupsExpandStateCommand ?? (m_SetGridGroupsExpandStateCommand = new DelegateCommand<bool>(ExecuteSetGridGroupsExpandState));
            }
        }

        /// <summary>
        /// Because ExpandAllGroupsTrigger flips itself when given its current value, issuing the
        /// same expand or collapse twice still notifies the view both times.
        /// </summary>
        private void ExecuteSetGridGroupsExpandState(bool pExpand)
        {
            ExpandAllGroupsTrigger = pExpand;
        }

        #endregion

        #region SetDefaultGroupingCommand

        private ICommand m_SetDefaultGroupingCommand;

        public ICommand SetDefaultGroupingCommand
        {
            get
            {
                return m_SetDefaultGroupingCommand ??
                       (m_SetDefaultGroupingCommand = new DelegateCommand(() => { IsDefaultGrouping = true; }));
            }
        }

        #endregion

        #region SetDefaultColumnsCommand

        private ICommand m_SetDefaultColumnsCommand;

        public ICommand SetDefaultColumnsCommand
        {
            get
            {
                return m_SetDefaultColumnsCommand ??
                       (m_SetDefaultColumnsCommand = new DelegateCommand(() => { IsDefaultColumns = true; }));
            }
        }

        #endregion

        #region SetDefaultLayoutCommand

        private ICommand m_SetDefaultLayoutCommand;

        /// <summary>
        /// Resets both grouping and columns; the grouping reset also triggers expand-all when
        /// IsDefaultGrouping was false.
        /// </summary>
        public ICommand SetDefaultLayoutCommand
        {
            get
            {
                return m_SetDefaultLayoutCommand ??
                       (m_SetDefaultLayoutCommand = new DelegateCommand(() =>
                           {
                               IsDefaultGrouping = true;
                               IsDefaultColumns = true;
                           }));
            }
        }

        #endregion

        #region CopyCallCommand

        private ICommand m_CopyCallCommand;

        public ICommand CopyCallCommand
        {
            get
            {
                return m_CopyCallCommand ?? (m_CopyCallCommand = new DelegateCommand(p => ExecuteCopyCallCommand()));
            }
        }

        /// <summary>
        /// Copies the selected row's contact text only when it is non-empty. The clipboard is
        /// cleared first so no earlier content stays alongside the new text.
        /// </summary>
        private void ExecuteCopyCallCommand()
        {
            if (SelectedListItem != null && !string.IsNullOrEmpty(SelectedListItem.ContactDataString))
            {
                Clipboard.Clear();
                Clipboard.SetText(SelectedListItem.ContactDataString);
            }
        }

        #endregion

        #region ShowDeleteWarningDialogCommand

        private ICommand m_ShowDeleteWarningDialogCommand;

        public ICommand ShowDeleteWarningDialogCommand
        {
            get
            {
                return m_ShowDeleteWarningDialogCommand ?? (m_ShowDeleteWarningDialogCommand = new DelegateCommand<GridControl>(p => ExecuteShowDeleteWarning()));
            }
        }

        /// <summary>
        /// The command parameter (a GridControl) is not used; the dialog text comes from the
        /// current selection.
        /// </summary>
        private void ExecuteShowDeleteWarning()
        {
            // With several rows selected the item text is left empty, because DeleteMessage
            // already switches to the plural wording.
            if ( SelectedListItems.Count > 1)
            {
                WarningDialogItem = string.Empty;
            }
            else
            {
                // With nothing selected the method returns and the dialog stays closed.
                if (SelectedListItem == null) return;
                WarningDialogItem = SelectedListItem.CallInfoString;
            }

            OnPropertyChanged(() => DeleteMessage);
            IsDeleteWarningDialogVisible = true;
        }

        #endregion

        #region DeleteEntryCommand

        private ICommand m_DeleteEntryCommand;

        public ICommand DeleteEntryCommand
        {
            get
            {
                return m_DeleteEntryCommand ??
                       (m_DeleteEntryCommand = new DelegateCommand(p => ExecuteRemoveSelectedCallsCommand()));
            }
        }

        /// <summary>
        /// Removes from the repository first and then from Items, and finally closes the
        /// confirmation dialog in every branch.
        /// </summary>
        private void ExecuteRemoveSelectedCallsCommand()
        {
            if (SelectedListItems.Count > 1)
            {
                // Clear journal
                if (SelectedListItems.Count == Items.Count)
                {
                    ExecuteClearItemsCommand();
                }
                else
                {
                    var testStart = DateTime.Now;
                    // The removals are bracketed by BeginCallUpdate and EndCallUpdate, so the
                    // repository can treat them as one batch.
                    DataRepository.BeginCallUpdate();
                    foreach (var item in SelectedListItems)
                    {
                        DataRepository.RemoveCall(item);
                    }
                    DataRepository.EndCallUpdate();

                    // Items is updated with one range removal after the repository loop, and the
                    // selection list is cleared so it no longer refers to removed adapters.
                    Items.RemoveRange(SelectedListItems);
                    SelectedListItems.Clear();

                    DebugHelper.WriteLine("Delete process: " + (DateTime.Now - testStart).TotalSeconds);
                }
            }
            else if (SelectedListItem != null)
            {
                // A single selection is removed individually; with no selection, neither this
                // branch nor the one above runs.
                DataRepository.RemoveCall(SelectedListItem);
                Items.Remove(SelectedListItem);
            }
            // Cleared in every branch, including the clear-all path.
            SelectedListItem = null;

            IsDeleteWarningDialogVisible = false;
        }

        #endregion

        #region CancelDeleteCommand

        private ICommand m_CancelDeleteCommand;

        public ICommand CancelDeleteCommand
        {
            get
            {
                return m_CancelDeleteCommand ?? (m_CancelDeleteCommand = new DelegateCommand(p => ExecuteCancelDelete()));
            }
        }

        private void ExecuteCancelDelete()
        {
            IsDeleteWarningDialogVisible = false;
        }

        #endregion

        #region RequeryItemsInformationsCommand

        private bool m_IsRequeryingItemsInformation;

        /// <summary>
        /// Allowed only when the base allows it, a row is selected, and no requery started here is
        /// still running.
        /// </summary>
        protected override bool CanExecuteRequeryItemsInformations()
        {
            if (!base.CanExecuteRequeryItemsInformations()) return false;
            if (SelectedListItem == null) return false;
            return !m_IsRequeryingItemsInformation;
        }

        protected override async void ExecuteRequeryItemsInformationsCommand()
        {
            // The busy flag is what CanExecuteRequeryItemsInformations checks to block a second
            // requery while one is running. A failing requery is logged, and the flag is reset in
            // every case.
            m_IsRequeryingItemsInformation = true;
            var item = SelectedListItem;
            try
            {
                // RequeryCall runs on a thread pool thread, and the code after the await continues
                // on the context captured when the method started.
                await Task.Run(() => CallMonitorManager.Instance.RequeryCall(item, false));
                // The row selected at the start is refreshed, even if the selection changed during
                // the requery.
                item.OnAllPropertiesChanged();
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine(ex);
            }
            finally
            {
                m_IsRequeryingItemsInformation = false;
            }
        }

        /// <summary>
        /// Refreshes every row whose called number equals one of the contact's phone numbers.
        /// Matching is exact string equality, so numbers written in different formats do not match.
        /// </summary>
        private void RequeryItemsContactInformation(Contact pContact)
        {
            // Items is copied with ToList before searching, so the match works on a snapshot of
            // the list.
            List<CallAdapter> items = Items.ToList().FindAll(
                adapter => pContact.ContactData.PhoneNumbers.Any(
                    number => number.Number == adapter.CalledNumber));

            foreach (CallAdapter item in items)
            {
                // Each matched row gets its own new ContactAdapter over the same contact, then a
                // full property refresh so every bound column re-reads.
                item.ContactAdapter = new ContactAdapter(pContact);
                item.OnAllPropertiesChanged();
            }
        }

        #endregion

        #region ExecuteWebSearchCommand

        private ICommand m_ExecuteWebSearchCommand;

        public ICommand ExecuteWebSearchCommand
        {
            get
            {
                return m_ExecuteWebSearchCommand ?? (m_ExecuteWebSearchCommand = new DelegateCommand(p => ExecuteWebSearch(),
                        p => CanExecuteWebSearch()));
            }
        }

        /// <summary>
        /// Web search is enabled only when a WebSearchUrl template is configured.
        /// </summary>
        public bool CanExecuteWebSearch()
        {
            return !string.IsNullOrEmpty(CallMonitorManager.WebSearchUrl);
        }

        public void ExecuteWebSearch()
        {
            // The configured template is filled with values from the selected row by the template
            // engine.
            string url = TemplateEngineProcessor.Default.Apply(CallMonitorManager.WebSearchUrl, SelectedListItem);

            try
            {
                // The check is case-sensitive and matches "https" too. A result such as
                // "search?q=Name" gets the literal prefix inserted at the front.
                if (!url.StartsWith("http")) url = url.Insert(0, "http:\\\\");

                // Process.Start hands the text to the shell. A Win32Exception, for example when
                // nothing can open it, is swallowed and nothing happens.
                Process.Start(url);
            }
            catch (Win32Exception)
            {
                // not handling this exception
            }
        }

        #endregion

        #region AdaptToWindowCommand

        private ICommand m_AdaptToWindowCommand;

        public ICommand AdaptToWindowCommand
        {
            get { return m_AdaptToWindowCommand ?? (m_AdaptToWindowCommand = new DelegateCommand(x => ExecuteAdaptToWindowCommand())); }
        }

        /// <summary>
        /// Switches the grid to fitting columns into the window width; the value lives in
        /// JournalGridSettings.
        /// </summary>
        private void ExecuteAdaptToWindowCommand()
        {
            AutoWidthProperty = true;
        }

        /// <summary>
        /// Every read returns a new command instance; LoadCommandBindings raises a change for this
        /// property so the view picks it up.
        /// </summary>
        public ICommand AdaptToContentCommand
        {
            get { return new DelegateCommand(x => ExecuteAdaptToContentCommand()); }
        }
        

        /// <summary>
        /// Turns off window fitting, then asks BestFitManager to size the journal columns to their
        /// content. The loading decorator is shown for the duration of that call.
        /// </summary>
        private void ExecuteAdaptToContentCommand()
        {
            AutoWidthProperty = false;
            VisibilityManager.Instance.LoadingDecoratorVisible = true;
            BestFitManager.BestFitJournalGridControlCommand.Execute(null);
            VisibilityManager.Instance.LoadingDecoratorVisible = false;
        }

        /// <summary>
        /// After the base clears the list, the repository's Calls collection is cleared too, so the
        /// journal and repository stay in step.
        /// </summary>
        protected override void ExecuteClearItemsCommand()
        {
            base.ExecuteClearItemsCommand();
            DataRepository.Calls.Clear();
        }

        #endregion

        #region LoadGridLayoutCommand

        private ICommand m_LoadGridLayoutCommand;

        public ICommand LoadGridLayoutCommand
        {
            get
            {
                return m_LoadGridLayoutCommand ?? (m_LoadGridLayoutCommand = new DelegateCommand(o => LoadGridLayout((GridControl)o)));
            }
        }

        /// <summary>
        /// Restores the grid from the XML layout string in settings, then applies the stored search
        /// panel visibility and opens persistence for it.
        /// </summary>
        private void LoadGridLayout(GridControl pGridControl)
        {
            // With no saved layout the grid keeps its default layout and window fitting is
            // switched on. This path returns before the search panel setting is applied and before
            // m_IsLoaded is set.
            if (string.IsNullOrEmpty(GridLayoutXml))
            {
                GridLayoutXml = "";
                AutoWidthProperty = true;
                return;
            }

            try
            {
                // The layout string is turned into UTF-8 bytes and read back through a
                // MemoryStream, since RestoreLayoutFromStream expects a stream.
                var bytes = Encoding.UTF8.GetBytes(GridLayoutXml);
                using (var mstream = new MemoryStream(bytes))
                {
                    pGridControl.RestoreLayoutFromStream(mstream);
                    DebugHelper.WriteLine(pGridControl.Name + "-layout loaded.");
                }
            }
            catch
            {
                // Any exception from the restore is caught and only logged, so the grid keeps
                // whatever layout it had.
                DebugHelper.WriteLine("Could not restore grid layout because no existing layout was found.");
            }
            
            // The stored value is applied while m_IsLoaded is still false, so this assignment does
            // not write back to settings. Setting the flag afterwards lets later changes persist.
            IsSearchPanelVisible = Settings.Default.JournalGridSettings.IsSearchpanelVisible;
            m_IsLoaded = true;
        }

        #endregion

        #region LoadCommandBindingsCommand

        private ICommand m_LoadCommandBindingsCommand;

        public ICommand LoadCommandBindingsCommand
        {
            get
            {
                return m_LoadCommandBindingsCommand ?? (m_LoadCommandBindingsCommand = new DelegateCommand(LoadCommandBindings));
            }
        }

        /// <summary>
        /// Marks the model initialized and raises changes for both commands, so the view re-reads
        /// ExportGridCommand and gets a fresh AdaptToContentCommand instance.
        /// </summary>
        private void LoadCommandBindings()
        {
            Initialized = true;
            OnPropertyChanged(() => ExportGridCommand);
            OnPropertyChanged(() => AdaptToContentCommand);
        }

        #endregion

        /// <summary>
        /// Clearing the filter also restores the layout snapshot taken when the filter was set,
        /// through the FilterString setter.
        /// </summary>
        public void UnloadGrid()
        {
            FilterString = string.Empty;
        }

        /// <summary>
        /// Returns the shared command from ExportManager on every read instead of keeping one here.
        /// </summary>
        public ICommand ExportGridCommand
        {
            get
            {
                return ExportManager.ExportJournalGridControlCommand;
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Returns true when a row with this id is already in the list, and false otherwise.
        /// </summary>
        public bool IsNewContact(string pId)
        {
            return Items.Any(item => item.Id.Equals(pId));
        }

        #endregion

        /// <summary>
        /// Notifies bindings of Items and SelectedListItem before refreshing rows. A null contact
        /// only triggers the notifications.
        /// </summary>
        public void OnChangedContact(Contact pContact)
        {
            OnPropertyChanged(() => Items);
            OnPropertyChanged(() => SelectedListItem);

            if (pContact != null)
            {
                RequeryItemsContactInformation(pContact);
            }
        }

        #region EventHandlers

        /// <summary>
        /// Adds a row for the new call and makes it the most recent one. The selection logic below
        /// runs even when NewCall is null, in which case it applies to the previous MostRecentCall.
        /// </summary>
        private void OnCallAdded(object pSender, CallAddedEventArgs pEventArgs)
        {
            if (pEventArgs.NewCall != null)
            {
                var adapter = new CallAdapter(pEventArgs.NewCall);
                Items.Add(adapter);
                MostRecentCall = adapter;
            }

            if (SelectMostRecentCall)
            {
                // When another view is showing, the selection is deferred and applied by
                // OnViewChanged once the journal becomes visible.
                if (VisibilityManager.CurrentView != VisibilityManager.ViewType.JOURNAL)
                {
                    m_UpdateMostRecentCallPending = true;
                    return;
                }

                SelectedListItem = MostRecentCall;
            }
        }

        private void OnCallRemoved(object pSender, CallRemovedEventArgs pArgs)
        {
            // Only MostRecentCall is cleared here; the row itself is removed from Items by the
            // delete command, not by this handler.
            if (MostRecentCall != null && MostRecentCall.Equals(pArgs.Call)) MostRecentCall = null;
        }

        /// <summary>
        /// Applies a deferred most-recent selection once the journal view is shown, and only if
        /// MostRecentCall is still set.
        /// </summary>
        public void OnViewChanged(VisibilityManager.ViewType pViewType)
        {
            if (pViewType == VisibilityManager.ViewType.JOURNAL)
            {
                if (m_UpdateMostRecentCallPending && MostRecentCall != null)
                {
                    SelectedListItem = MostRecentCall;
                    m_UpdateMostRecentCallPending = false;
                }
            }
        }

        /// <summary>
        /// New contacts can match existing rows by called number, so those rows are refreshed.
        /// </summary>
        private void OnContactAdded(object pSender, ContactAddedEventArgs pArgs)
        {
            RequeryItemsContactInformation(pArgs.NewContact);
        }

        /// <summary>
        /// Updated contact data is pushed into every row whose called number matches it.
        /// </summary>
        private void OnContactUpdated(object pSender, ContactUpdatedEventArgs pArgs)
        {
            RequeryItemsContactInformation(pArgs.UpdatedContact);
        }

        private void OnCallFinished(object pSender, CallRemovedEventArgs pArgs)
        {
            // Searches a snapshot of Items for the adapter equal to the finished call; a call with
            // no row is ignored.
            CallAdapter adapter = Items.ToList().Find(adapter_ => adapter_.Equals(pArgs.Call));

            if (adapter != null)
            {
                adapter.InvokeOnCallEnd();
            }
        }

        private void OnCallInformationUpdated(object pSender, CallChangedEventArgs pArgs)
        {
            // Adapters are matched by call id and calling line, so equal call ids on different
            // lines do not collide. An update for a call that is not in the list is ignored.
            CallAdapter adapter = Items.ToList().Find(adapter_ => adapter_.CallId == pArgs.ChangedCall.CallInfo.Id
                && adapter_.LinePermanentId == pArgs.ChangedCall.CallInfo.CallingLinePermanentId);

            if (adapter == null)
            {
                return;
            }

            adapter.InvokeOnContactUpdate();
        }

        /// <summary>
        /// Any add, remove or reset of Items refreshes the count text.
        /// </summary>
        private void OnItemsCollectionChanged(object pSender, NotifyCollectionChangedEventArgs pArgs)
        {
            OnPropertyChanged(() => CallsCountString);
        }

        #endregion


    }
}
