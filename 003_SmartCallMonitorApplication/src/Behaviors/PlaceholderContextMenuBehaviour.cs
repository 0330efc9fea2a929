/*
 * Attaches to a WPF TextBox and replaces its context menu with a DevExpress popup that offers Cut,
 * Copy and Paste plus a submenu of placeholder tokens. OnAttached builds the whole menu once.
 * Every placeholder item shares the single command held in the field, and each item's
 * CommandParameter carries the token text. When an item is chosen, the command passes that text to
 * InsertPlaceholder, which splices it into the box at the caret.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using DevExpress.Xpf.Bars;
using Jam.ExtensionMethods;
using DevExpress.Mvvm;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.Properties;

namespace SmartCallMonitorApplication.Behaviors
{
    /// <summary>
    /// The menu is built and bound only in OnAttached, so nothing happens until the behaviour is
    /// attached to a TextBox.
    /// </summary>
    public class PlaceholderContextMenuBehaviour : Behavior<TextBox>
    {
        /// <summary>
        /// One command instance is shared by every placeholder item, and only the CommandParameter
        /// differs per item; it is null until OnAttached runs.
        /// </summary>
        private ICommand m_InsertTextCommand;

        protected override void OnAttached()
        {
            base.OnAttached();

            // With no CanExecute delegate, the placeholder items are always enabled; the item's
            // CommandParameter arrives as the string argument of InsertPlaceholder.
            m_InsertTextCommand = new DelegateCommand<string>(InsertPlaceholder);

            // Add Context Menu
            var popUpMenu = new PopupMenu();

            // Cut
            var menuItem = new BarButtonItem();
            // Cut, Copy and Paste use the built-in routed ApplicationCommands, which the TextBox
            // handles itself, so the behaviour adds no handlers for them; Cut is the only one of
            // the three without a glyph.
            menuItem.Content = Resources.ApplicationCommands_Cut;
            menuItem.Command = ApplicationCommands.Cut;
            popUpMenu.Items.Add(menuItem);

            // Copy
            menuItem = new BarButtonItem();
            menuItem.Content = Resources.ApplicationCommands_Copy;
            menuItem.Glyph = Resources.copy_32.ToBitmapImage();
            menuItem.Command = ApplicationCommands.Copy;
            popUpMenu.Items.Add(menuItem);

            // Paste
            menuItem = new BarButtonItem();
            menuItem.Content = Resources.ApplicationCommands_Paste;
            menuItem.Glyph = Resources.paste_32.ToBitmapImage();
            menuItem.Command = ApplicationCommands.Paste;
            popUpMenu.Items.Add(menuItem);
            // This separator splits the clipboard commands from the placeholder submenu.
            popUpMenu.Items.Add(new BarItemSeparator());

            #region Placeholder

            // The submenu is the container for every placeholder item, so those buttons go into
            // its Items rather than into popUpMenu.
            var placeholderSubItem = new BarSubItem();
            placeholderSubItem.Content = SettingsResources.Placeholder_InsertLabel;
            popUpMenu.Items.Add(placeholderSubItem);

            #region Contact Placeholders

            // First Name
            menuItem = new BarButtonItem();
            // Content is the label the user sees, while CommandParameter is the token actually
            // inserted, so each label resource must be paired with its matching token resource.
            menuItem.Content = SettingsResources.Placeholder_FirstNameLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_FirstName;
            placeholderSubItem.Items.Add(menuItem);

            // Last Name
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_LastNameLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_LastName;
            placeholderSubItem.Items.Add(menuItem);

            // Full Name
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_FullNameLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_FullName;
            placeholderSubItem.Items.Add(menuItem);

            // Company Name
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_CompanyNameLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_CompanyName;
            placeholderSubItem.Items.Add(menuItem);

            // Customer Id
            menuItem = new BarButtonItem();
            // The label resource here is the contact-id label, but the inserted token is the
            // customer-id resource.
            menuItem.Content = SettingsResources.Placeholder_ContactIdLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_CustomerId;
            placeholderSubItem.Items.Add(menuItem);

            // Email
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_PrimaryEmailLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_PrimaryEmail;
            placeholderSubItem.Items.Add(menuItem);

            // Emails
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_EmailsLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_Emails;
            placeholderSubItem.Items.Add(menuItem);

            // Phone
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_PrimaryPhoneNumberLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_PrimaryPhoneNumber;
            placeholderSubItem.Items.Add(menuItem);

            // Phones
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_PhoneNumbersLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_PhoneNumbers;
            placeholderSubItem.Items.Add(menuItem);

            // Address
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_PrimaryAddressLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_PrimaryAddress;
            placeholderSubItem.Items.Add(menuItem);

            // Country
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_CountryLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_Country;
            placeholderSubItem.Items.Add(menuItem);

            // Addresses
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_AddressesLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_Addresses;
            placeholderSubItem.Items.Add(menuItem);

            #endregion

            // This separator splits the contact placeholders above from the call placeholders
            // below, inside the same submenu.
            placeholderSubItem.Items.Add(new BarItemSeparator());

            #region Call Placeholders

            // CallInfo
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_CallInfoLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_CallInfo;
            placeholderSubItem.Items.Add(menuItem);

            // CallDirection
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_CallDirectionLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_CallDirection;
            placeholderSubItem.Items.Add(menuItem);

            // CallType
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_CallTypeLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_CallType;
            placeholderSubItem.Items.Add(menuItem);

            // CallStatus
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_CallStatusLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_CallStatus;
            placeholderSubItem.Items.Add(menuItem);

            // Called Number
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_CalledNumberLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_CalledNumber;
            placeholderSubItem.Items.Add(menuItem);

            // Formatted Number
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_FormattedNumberLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_FormattedNumber;
            placeholderSubItem.Items.Add(menuItem);

            // CallStart
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_CallStartTimeLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_CallStartTime;
            placeholderSubItem.Items.Add(menuItem);

            // CallEnd
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_CallEndTimeLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_CallEndTime;
            placeholderSubItem.Items.Add(menuItem);

            // Duration
            menuItem = new BarButtonItem();
            menuItem.Content = SettingsResources.Placeholder_CallDurationLabel;
            menuItem.Command = m_InsertTextCommand;
            menuItem.CommandParameter = SettingsResources.Placeholder_CallDuration;
            placeholderSubItem.Items.Add(menuItem);

            #endregion

            #endregion

            // Registering the popup as the DevExpress context menu of AssociatedObject is what
            // makes the menu appear; before this call the items exist but are not shown anywhere.
            BarManager.SetDXContextMenu(AssociatedObject, popUpMenu);
        }

        /// <summary>
        /// The whole Text is rebuilt with string.Insert at CaretIndex, so any selected text is
        /// kept, not replaced. For example, with Text "Hi !", the caret at 3 and pStr "X", the
        /// result is "Hi X!". A null pStr makes string.Insert throw ArgumentNullException.
        /// </summary>
        private void InsertPlaceholder(string pStr)
        {
            AssociatedObject.Text = AssociatedObject.Text.Insert(AssociatedObject.CaretIndex, pStr);
        }
    }
}
