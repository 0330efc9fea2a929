namespace SmartCallMonitorApplication.GUI.MainWindow.Slider.ContactSlider
{
    using System;
    using System.Windows.Input;
    using Jam.UI.Commands;
    using SmartCallMonitorApplication.Adapter;
    using SmartCallMonitorApplication.Core.Helper;
    using SmartCallMonitorApplication.DataAccess.DataEventArgs;

    /// <summary>
    /// The view model of the contact editor slider (<see cref="ContactEditorView"/>): shows the
    /// contact selected in a list or the journal, and edits it or a new contact.
    /// </summary>
    public class ContactEditorGridViewModel : SliderViewModelBase
    {
        #region Constants

        /// <summary>
        /// The parameter of <see cref="EndEditContactCommand"/> that discards the edit.
        /// </summary>
        private const string cCancelParameter = "Cancel";

        #endregion

        #region Fields

        private ContactAdapter m_ContactEditorItem;
        private bool m_IsEditing;
        private ICommand m_SetContactItemCommand;
        private ICommand m_BeginEditContactCommand;
        private ICommand m_EndEditContactCommand;

        #endregion

        #region Events

        /// <summary>
        /// Raised when an edit of the shown contact was committed.
        /// </summary>
        public event EventHandler<ContactUpdatedEventArgs> ChangedContactEvent;

        /// <summary>
        /// Raised when an edit ends: <see cref="StaticsEnum.EditableState.Edit"/> when it was
        /// committed, <see cref="StaticsEnum.EditableState.Cancle"/> when it was discarded.
        /// </summary>
        public event Action<StaticsEnum.EditableState> EditEventTriggered;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the contact shown in the editor.
        /// </summary>
        public ContactAdapter ContactEditorItem
        {
            get { return m_ContactEditorItem; }
            private set
            {
                m_ContactEditorItem = value;
                OnPropertyChanged(() => ContactEditorItem);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the shown contact is being edited.
        /// </summary>
        public bool IsEditing
        {
            get { return m_IsEditing; }
            private set
            {
                m_IsEditing = value;
                OnPropertyChanged(() => IsEditing);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the command that shows a contact (parameter: a <see cref="ContactAdapter"/>) in the
        /// editor; an open edit of the previous contact is discarded.
        /// </summary>
        public ICommand SetContactItemCommand
        {
            get { return m_SetContactItemCommand ?? (m_SetContactItemCommand = new DelegateCommand(pItem => ExecuteSetContactItem(pItem as ContactAdapter))); }
        }

        /// <summary>
        /// Gets the command that starts editing a contact (parameter: a <see cref="ContactAdapter"/>).
        /// </summary>
        public ICommand BeginEditContactCommand
        {
            get { return m_BeginEditContactCommand ?? (m_BeginEditContactCommand = new DelegateCommand(pItem => ExecuteBeginEditContact(pItem as ContactAdapter))); }
        }

        /// <summary>
        /// Gets the command that ends the edit: it commits it, or discards it when the parameter is
        /// "Cancel".
        /// </summary>
        public ICommand EndEditContactCommand
        {
            get { return m_EndEditContactCommand ?? (m_EndEditContactCommand = new DelegateCommand(ExecuteEndEditContact)); }
        }

        #endregion

        #region Command methods

        /// <summary>
        /// Shows the given contact, discarding an open edit first.
        /// </summary>
        /// <param name="pItem">The contact to show, or null.</param>
        private void ExecuteSetContactItem(ContactAdapter pItem)
        {
            if (IsEditing && !ReferenceEquals(pItem, ContactEditorItem))
            {
                ExecuteEndEditContact(cCancelParameter);
            }

            ContactEditorItem = pItem;
        }

        /// <summary>
        /// Shows the given contact and starts editing it.
        /// </summary>
        /// <param name="pItem">The contact to edit.</param>
        private void ExecuteBeginEditContact(ContactAdapter pItem)
        {
            if (pItem == null)
            {
                return;
            }

            ExecuteSetContactItem(pItem);
            pItem.BeginEdit();
            IsEditing = true;
        }

        /// <summary>
        /// Ends the edit of the shown contact and reports it.
        /// </summary>
        /// <param name="pParameter">"Cancel" to discard the edit; anything else commits it.</param>
        private void ExecuteEndEditContact(object pParameter)
        {
            if (!IsEditing || ContactEditorItem == null)
            {
                return;
            }

            ContactAdapter item = ContactEditorItem;
            IsEditing = false;

            StaticsEnum.EditableState state;
            if (cCancelParameter.Equals(pParameter as string))
            {
                item.CancelEdit();
                state = StaticsEnum.EditableState.Cancle;
            }
            else
            {
                item.EndEdit();
                state = StaticsEnum.EditableState.Edit;
                ChangedContactEvent?.Invoke(this, new ContactUpdatedEventArgs(item.Model));
            }

            EditEventTriggered?.Invoke(state);
        }

        #endregion
    }
}
