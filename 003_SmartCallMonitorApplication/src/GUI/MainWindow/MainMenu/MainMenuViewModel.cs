/*
 * Main-menu view model that turns four menu commands into view switches. Each command property
 * builds a DelegateCommand that calls the matching Execute method. That method asks the shared
 * VisibilityManager to change the visible view, then calls ChangeSelectionTab, then raises
 * MenuSelectionChanged.
 */
using System;
using System.Windows.Input;
using Jam.UI.Commands;
using SmartCallMonitorApplication.Core.Helper;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.Core.ViewModelBase;

namespace SmartCallMonitorApplication.GUI.MainWindow.MainMenu
{
    public class MainMenuViewModel : ViewModel
    {
        public event EventHandler<EventArgs> MenuSelectionChanged;
        /// <summary>
        /// Supplied by the constructor and shared with the caller. Every view switch goes through
        /// it, so this class keeps no record of which view is shown.
        /// </summary>
        private readonly VisibilityManager m_VisibilitySet;

        /// <summary>
        /// The argument is stored without a null check, so a null manager fails only when a command
        /// first executes.
        /// </summary>
        public MainMenuViewModel(VisibilityManager pVisibilitySet)
        {
            m_VisibilitySet = pVisibilitySet;
        } 

        #region menu button Commands
        /// <summary>
        /// Each read of this property returns a new DelegateCommand that ignores its parameter, so
        /// two bindings get two distinct command objects.
        /// </summary>
        public ICommand ChangeToJournalCommand
        {
            get
            {
                return new DelegateCommand(param =>
                {
                    ExecuteChangeToJournalCommand();

                });
            }
        }
        public ICommand ChangeToContactsCommand
        {
            get
            {
                return new DelegateCommand(param =>
                {
                    ExecuteChangeToContactsCommand();
                });
            }
        }
        public ICommand ChangeToCallSwitchBoardCommand
        {
            get
            {
                return new DelegateCommand(param =>
                {
                    ExecuteChangeToSwitchBoardCommand();

                });
            }
        }
        public ICommand ChangeToStatisticsCommand
        {
            get
            {
                // Offered only in an edition with the statistics; otherwise the entry is disabled.
                return new DelegateCommand(param =>
                {
                     ExecuteChangeToStatisticsCommand();

                }, param => VersionManager.IsStatisticsAvailable);
            }
        }

        /// <summary>
        /// The view switches before the event is raised, so MenuSelectionChanged handlers already
        /// see the new view. The null check skips the event when no handler is attached.
        /// </summary>
        public void ExecuteChangeToJournalCommand()
        {
            m_VisibilitySet.ChangeToJournal();
            ChangeSelectionTab();
            if (MenuSelectionChanged != null)
            {
                MenuSelectionChanged(this, new EventArgs());
            } 
        }
        public void ExecuteChangeToContactsCommand()
        {
            m_VisibilitySet.ChangeToContacts();
            ChangeSelectionTab();
            if (MenuSelectionChanged != null)
            {
                MenuSelectionChanged(this, new EventArgs());
            } 
        }
        public void ExecuteChangeToSwitchBoardCommand()
        {
            m_VisibilitySet.ChangeToSwitchboard();
            ChangeSelectionTab();
            if (MenuSelectionChanged != null)
            {
                MenuSelectionChanged(this, new EventArgs());
            } 
        }
        /// <summary>
        /// Being public, this method switches views even when VersionManager.IsStatisticsAvailable
        /// is false. That flag is checked only by the command's can-execute test.
        /// </summary>
        public void ExecuteChangeToStatisticsCommand()
        {
            m_VisibilitySet.ChangeToStatistics();
            ChangeSelectionTab();
            if (MenuSelectionChanged != null)
            {
                MenuSelectionChanged(this, new EventArgs());
            } 
        }

        private void ChangeSelectionTab()  
        {
        }
        #endregion
    }
}
