using Jam.UI.Commands;
using Jam.ExtensionMethods;
using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.Core.ApplicationEventArgs;
using SmartCallMonitorApplication.Core.ViewModelBase;
using SmartCallMonitorApplication.DataAccess.DataEventArgs;
using static SmartCallMonitorApplication.Models.CallInfo;
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Jam.Utils;
using SmartCallMonitorApplication.Properties;

namespace SmartCallMonitorApplication.GUI.MainWindow.Slider.PhoneSlider
{
	public class PhoneSliderViewModel : SliderViewModelBase
	{
		public event Action<MakeCallEventArgs> MakeCallEvent;
		public event Action<CallAdapter> AnswerCallEvent;
		public event Action<DropCallEventArgs> DropCallEvent;
		public event Action<HoldCallEventArgs> HoldCallEvent;
		public event Action<HoldCallEventArgs> UnholdCallEvent;

		#region members

		private ICommand m_AnswerCallCommand;

		private ICommand m_CallCommand;

		private ICommand m_ChangePhoneSideBarVisibilityCommand;

		private ICommand m_ClearNumberCommand;

		private CallAdapter m_CurrentSelectedCall;

		private ContactAdapter m_CurrentSelectedContact;

		private LineAdapter m_CurrentSelectedLine;

		private ICommand m_DialNumberCommand;

		private ICommand m_DropCallCommand;

		private ICommand m_HoldCallCommand;

		private string m_PhoneNumber;

		private ICommand m_OnPreviewTextInputCommand;

		private ICommand m_RemoveLastDigitCommand;

		private ICommand m_SetPhoneNumberCommand;

		private string m_StatusInfo;

		private ICommand m_UnholdCallCommand;

		#endregion

		#region public propertys
		public string AnswerCallButtonContent
		{
			get
			{
				if (CurrentSelectedCall == null)
				{
					return Resources.AnswerButton;
				}
				// The resource text is joined directly to the line name, so any separator must be
				// part of the resource.
				return Resources.AnswerButtonShowLine + CurrentSelectedCall.CallLineName;
			}
		}

		public ICommand AnswerCallCommand => m_AnswerCallCommand ??
		                                     (m_AnswerCallCommand =
			                                     new DelegateCommand(p => ExecuteAnswerCall()));

		public bool AnswerCallVisible =>
			CurrentSelectedCall != null && CurrentSelectedCall.CanAnswerCall;

		public ICommand CallCommand => m_CallCommand ??
		                               (m_CallCommand = new DelegateCommand(p => ExecuteCallCommand()));

		public ICommand ChangePhoneSideBarVisibilityCommand => m_ChangePhoneSideBarVisibilityCommand ??
		                                                       (m_ChangePhoneSideBarVisibilityCommand =
			                                                       new DelegateCommand(
				                                                       p => ExecuteChangePhoneSideBarVisibility()));

		/// <summary>
		/// Handles the command to clear the phone number textbox
		/// </summary>
		public ICommand ClearNumberCommand => m_ClearNumberCommand ??
		                                      (m_ClearNumberCommand =
			                                      new DelegateCommand(
				                                      () => { PhoneNumber = string.Empty; }));

		public CallAdapter CurrentSelectedCall
		{
			get
			{
				return m_CurrentSelectedCall;
			}
			set
			{
				// PhoneNumber and StatusInfo change before the field, so their notifications fire
				// while the old call is still selected.
				if (value != null)
				{
					PhoneNumber = value.FormattedNumber;
					// The stored status is a snapshot; while a line is selected the getter
					// recomputes it from the live call instead.
					StatusInfo = Resources.PhoneBar_CallStatus + value.CallStatusString;
				}
				else
				{
					StatusInfo = string.Empty;
				}

				m_CurrentSelectedCall = value;
				OnPropertyChanged(() => CurrentSelectedCall);
			}
		}

		public ContactAdapter CurrentSelectedContact
		{
			get
			{
				return m_CurrentSelectedContact;
			}
			set
			{
				if (value != null)
				{
					PhoneNumber = value.PrimaryPhoneNumberFormatted;
				}
				m_CurrentSelectedContact = value;
				OnPropertyChanged(() => CurrentSelectedContact);
			}
		}

		public LineAdapter CurrentSelectedLine
		{
			get
			{
				return m_CurrentSelectedLine;
			}
			set
			{
				// Only a line that is being monitored is kept; any other value, including null,
				// clears the selection, so the getter never returns an unmonitored line.
				if (value != null && value.Monitoring)
				{
					m_CurrentSelectedLine = value;
				}
				else
				{
					m_CurrentSelectedLine = null;
				}
				OnPropertyChanged(() => CurrentSelectedLine);
			}
		}

		public ICommand DialNumberCommand => m_DialNumberCommand ??
		                                     (m_DialNumberCommand =
			                                     new DelegateCommand(ExecuteDialNumberCommand));

		public bool DropCallButtonVisible => CurrentSelectedCall != null &&
		                                     CurrentSelectedCall.CanDropCall;

		public ICommand DropCallCommand => m_DropCallCommand ??
		                                   (m_DropCallCommand =
			                                   new DelegateCommand(p => ExecuteDropCall()));

		public string ExecuteCallButtonContent
		{
			get
			{
				if (CurrentSelectedLine == null)
				{
					return Resources.CallButton;
				}
				return Resources.CallButtonShowLine + CurrentSelectedLine.Name;
			}
		}

		/// <summary>
		/// Visibility and enabled state differ: a monitored line whose Status is false shows the
		/// button disabled.
		/// </summary>
		public bool ExecuteCallButtonEnabled => CurrentSelectedLine != null && CurrentSelectedLine.Status;

		/// <summary>
		/// The call button shows only when no call is selected, so selecting any call hides it
		/// until the selection is cleared.
		/// </summary>
		public bool ExecuteCallButtonVisible => CurrentSelectedCall == null && CurrentSelectedLine != null &&
		                                        CurrentSelectedLine.Monitoring;

		public bool HoldButtonVisible => CurrentSelectedCall != null && CurrentSelectedCall.CanHoldCall;

		public ICommand HoldCallCommand => m_HoldCallCommand ??
		                                   (m_HoldCallCommand = new DelegateCommand(p => ExecuteHoldCall()));

		/// <summary>
		/// Gets or sets the phone number
		/// </summary>
		public string PhoneNumber
		{
			get
			{
				return m_PhoneNumber;
			}
			set
			{
				// Every assignment, including appends from the dial pad, is re-parsed, so text
				// after the first number run is dropped and spaces or dashes never survive.
				m_PhoneNumber = GetFirstNumberInText(value);
				OnPropertyChanged(() => PhoneNumber);
			}
		}

		/// <summary>
		/// Gets or sets the visibility of phone side bar
		/// </summary>
		public bool PhoneSideBarVisible
		{
			get
			{
				// The visibility is stored in application settings, so it stays in the settings
				// object instead of a field.
				return Settings.Default.MainWindowSettings.PhoneSliderVisible;
			}
			set
			{
				Settings.Default.MainWindowSettings.PhoneSliderVisible = value;
				OnPropertyChanged(() => PhoneSideBarVisible);
			}
		}

		public ICommand OnPreviewTextInputCommand => m_OnPreviewTextInputCommand ??
		                                             (m_OnPreviewTextInputCommand =
			                                             new DelegateCommand(
				                                             p => ExecuteOnPreviewTextInputCommand((System.Windows.Input.TextCompositionEventArgs)p)));

		/// <summary>
		/// Handles a the command to remove the last digit from the phone number textbox
		/// </summary>
		public ICommand RemoveLastDigitCommand => m_RemoveLastDigitCommand ??
		                                          (m_RemoveLastDigitCommand =
			                                          new DelegateCommand(
				                                          () =>
				                                          {
					                                          // Skips empty or null input so Remove never gets a
					                                          // negative index.
					                                          if (!PhoneNumber.IsNullOrEmpty())

					                                          PhoneNumber = PhoneNumber.Remove(PhoneNumber.Length - 1);
				                                          }));

		public ICommand SetPhoneNumberCommand => m_SetPhoneNumberCommand ??
		                                         (m_SetPhoneNumberCommand =
			                                         new DelegateCommand(ExecuteSetPhoneNumberCommand));

		/// <summary>
		/// Sets or gets the status info
		/// </summary>
		public string StatusInfo
		{
			get
			{
				// Without a selected call the stored value shows when set; otherwise the getter
				// ignores it unless the call's status is neither Finished nor Missed and no line is
				// selected, and computes the text from the call.
				if (CurrentSelectedCall == null)
				{
					return string.IsNullOrEmpty(m_StatusInfo) ? Resources.PhoneBar_NoLineSelected : m_StatusInfo;
				}
				if (CurrentSelectedCall.CallStatus == CallStatus.Finished ||
				    CurrentSelectedCall.CallStatus == CallStatus.Missed)
				{
					return string.Empty;
				}
				else if (CurrentSelectedLine != null)
				{
					return Resources.PhoneBar_CallStatus + CurrentSelectedCall.CallStatusString;
				}
				// Reached only when a call is selected but no line is, so messages set by drop
				// handling show only in that case.
				return m_StatusInfo;
			}
			set
			{
				m_StatusInfo = value;
				OnPropertyChanged(() => StatusInfo);
			}
		}

		public bool TransferButtonVisible
		{
			get
			{
				if (CurrentSelectedCall != null)
				{
					return CurrentSelectedCall.CanTransferCall;
				}
				return false;
			}
		}

		public bool UnholdButtonVisible => CurrentSelectedCall != null && CurrentSelectedCall.CanUnholdCall;

		public ICommand UnholdCallCommand => m_UnholdCallCommand ??
		                                     (m_UnholdCallCommand =
			                                     new DelegateCommand(p => ExecuteUnholdCall()));

		#endregion

		#region public methods

		/// <summary>
		/// Handles the event that call is updated
		/// </summary>
		/// <param name="pSender"></param>
		/// <param name="pArgs"></param>
		public void OnCallUpdated(object pSender, CallChangedEventArgs pArgs)
		{
			// Only updates to the selected call, matched by id, refresh status and buttons; other
			// calls are ignored.
			if (CurrentSelectedCall != null && CurrentSelectedCall.CallId == pArgs.ChangedCall.CallInfo.Id)
			{
				OnPropertyChanged(() => StatusInfo); 
				UpdateButtons();
				OnPropertyChanged(() => CurrentSelectedCall);
			}
		}

		/// <summary>
		/// Handles the event contact selection changes
		/// </summary>
		/// <param name="pAdapter"></param>
		public void OnContactSelectionChanged(ContactAdapter pAdapter)
		{
			// The number is set before the contact, and the contact setter sets it again from the
			// same property when the contact is not null.
			PhoneNumber = pAdapter != null ? pAdapter.PrimaryPhoneNumberFormatted : string.Empty;

			CurrentSelectedContact = pAdapter;
			// Picking a contact drops any call selection, so the buttons switch back to placing a
			// new call.
			CurrentSelectedCall = null;
			UpdateButtons();
		}

		/// <summary>
		/// Handles the current call has been changed
		/// </summary>
		public void OnCurrentCallChanged()
		{
			OnPropertyChanged(() => CurrentSelectedCall);
			OnPropertyChanged(() => StatusInfo);

			UpdateButtons();
		}

		/// <summary>
		/// Handles the event that call has successfully finished
		/// </summary>
		/// <param name="pSender"></param>
		/// <param name="pArgs"></param>
		public void OnCallFinished(object pSender, CallRemovedEventArgs pArgs)
		{
			// The selection is cleared only when the removed call equals the selected one; the
			// buttons refresh in every case.
			if (CurrentSelectedCall != null && CurrentSelectedCall.Equals(pArgs.Call))
			{
				CurrentSelectedCall = null;
				OnPropertyChanged(() => StatusInfo);
			}
			UpdateButtons();
		}

		/// <summary>
		/// Handles the event that call selection changes
		/// </summary>
		/// <param name="pAdapter"></param>
		public void OnCurrentCallSelectionChanged(CallAdapter pAdapter)
		{
			CurrentSelectedContact = null;
			CurrentSelectedCall = pAdapter;
			UpdateButtons();
			OnPropertyChanged(() => AnswerCallButtonContent);
		}

		/// <summary>
		/// Handles the event that current line has been changed
		/// </summary>
		/// <param name="pArgs"></param>
		public void OnCurrentLineChanged(LineChangedEventArgs pArgs)
		{
			// Line changes are matched on the permanent id, and nothing happens when no line is
			// selected.
			if (CurrentSelectedLine != null && pArgs.Line.CallingLinePermanentId == CurrentSelectedLine.PermanentId)
			{
				OnPropertyChanged(() => CurrentSelectedLine);
				UpdateButtons();
			}
		}

		/// <summary>
		/// Handles the event that journal selection changes
		/// </summary>
		/// <param name="pAdapter"></param>
		public void OnJournalSelectionChanged(CallAdapter pAdapter)
		{
			PhoneNumber = pAdapter != null ? pAdapter.FormattedNumber : string.Empty;

			CurrentSelectedContact = null;
			// Only a journal entry that can still be dropped becomes the selected call; finished
			// entries only fill in the number.
			if (pAdapter != null && pAdapter.CanDropCall)
			{
				CurrentSelectedCall = pAdapter;
			}
			else
			{
				CurrentSelectedCall = null;
			}
			UpdateButtons();
		}

		/// <summary>
		/// Handles the event that line selection changes
		/// </summary>
		/// <param name="pAdapter"></param>
		public void OnLineSelectionChanged(LineAdapter pAdapter)
		{
			CurrentSelectedLine = pAdapter;
			UpdateButtons();

			OnPropertyChanged(() => StatusInfo);
			OnPropertyChanged(() => ExecuteCallButtonContent);
		}

		/// <summary>
		/// Handles the event that calling to a number has failed
		/// </summary>
		public void OnMakingCallFailed()
		{
			// Clearing the call makes the call button visible again for a retry; the failure text
			// is stored afterwards and shows while no call is selected.
			CurrentSelectedCall = null;
			StatusInfo = Resources.PhoneBar_StatusCallFailed;
		}

		#endregion

		#region private methods

		/// <summary>
		/// Determines if a text has phone numbers and returns the first number
		/// </summary>
		/// <param name="pText"></param>
		/// <returns></returns>
		private string GetFirstNumberInText(string pText)
		{
			// Null, empty or whitespace-only input returns an empty string, so PhoneNumber is
			// never null after a set.
			string number = "";

			if (!string.IsNullOrWhiteSpace(pText))
			{
				// The character class keeps digits, + - ( ) / # * and whitespace, so "Tel: +49
				// (0)30-123 45" yields "+49(0)30123" from its first non-blank run after spaces and
				// dashes are stripped; a text without such a run gives an empty string, never
				// null.
				Regex phone = new Regex(@"[\d-+)(/#*\s]+");

				// replace newlines by * because this is used for leading numbers in printer
				pText = Regex.Replace(pText, @"\n|\r", "*");
				MatchCollection phoneMatches = phone.Matches(pText);

				foreach (Match phoneMatch in phoneMatches)
				{
					if (!string.IsNullOrWhiteSpace(phoneMatch.Value))
					{
						// Only whitespace and dashes are removed; brackets, slashes, '#', '*' and
						// '+' stay in the stored number.
						number = Regex.Replace(phoneMatch.Value, @"\s|-", string.Empty);
						break;
					}
				}
			}
			return number;
		}

		private void ExecuteAnswerCall()
		{
			AnswerCallEvent?.Invoke(CurrentSelectedCall);
		}

		/// <summary>
		/// Handles the command to make a call to current phone number
		/// </summary>
		private void ExecuteCallCommand()
		{
			Models.Call call = null;

			// A fresh call object is selected before the event is raised, so handlers and the
			// status text already see the new call; it carries only the number, and the line
			// travels in the event arguments.
			call = new Models.Call();
			call.CallInfo.CalledNumber = PhoneNumber;

			CurrentSelectedCall = new CallAdapter(call);
			if (MakeCallEvent != null)
			{
				MakeCallEvent.Invoke(new MakeCallEventArgs(call, CurrentSelectedLine));
			}

			// Refreshes after selecting the new call, which hides the call button until the call
			// ends or fails.
			UpdateButtons();
		}

		/// <summary>
		/// Handles the command to change the visibility of the sidebar
		/// </summary>
		private void ExecuteChangePhoneSideBarVisibility()
		{
			PhoneSideBarVisible = !PhoneSideBarVisible;
		}

		private void ExecuteDialNumberCommand(object pNumber)
		{
			// Appending goes through the setter, so a digit joined to the current text is parsed
			// again by GetFirstNumberInText.
			PhoneNumber += (string)pNumber;
			OnPropertyChanged(() => PhoneNumber);
		}

		private void ExecuteDropCall()
		{
			if (DropCallEvent != null)
			{
				DropCallEvent.Invoke(new DropCallEventArgs(CurrentSelectedCall));
			}
			// Set right after raising the drop event, regardless of what any handler did.
			StatusInfo = Resources.PhoneBar_CallDropped;
		}

		private void ExecuteHoldCall()
		{
			HoldCallEvent?.Invoke(new HoldCallEventArgs(CurrentSelectedCall));
		}

		private void ExecuteOnPreviewTextInputCommand(TextCompositionEventArgs pArgs)
		{
			Regex regex = new Regex("[\\d#*+)(]+");
			// Input is blocked unless it contains a digit or one of # * + ( ); a composition that
			// mixes allowed and other characters still passes, and the setter filters it later.
			pArgs.Handled = !regex.IsMatch(pArgs.Text); 
		}

		private void ExecuteSetPhoneNumberCommand(object pPhoneNumber)
		{
			PhoneNumber = (string)pPhoneNumber;
			OnPropertyChanged(() => PhoneNumber);
		}

		private void ExecuteUnholdCall()
		{
			UnholdCallEvent?.Invoke(new HoldCallEventArgs(CurrentSelectedCall));
		}

		/// <summary>
		/// Raises change notifications for every button flag, since they all derive from the
		/// selected call and line and have no setters.
		/// </summary>
		private void UpdateButtons()
		{
			OnPropertyChanged(() => ExecuteCallButtonVisible);
			OnPropertyChanged(() => ExecuteCallButtonEnabled);
			OnPropertyChanged(() => AnswerCallVisible);
			OnPropertyChanged(() => DropCallButtonVisible);
			OnPropertyChanged(() => HoldButtonVisible);
			OnPropertyChanged(() => UnholdButtonVisible);
			OnPropertyChanged(() => RedirectButtonVisible);
			OnPropertyChanged(() => TransferButtonVisible);
		}

		public bool RedirectButtonVisible
		{
			get
			{
				if (CurrentSelectedCall != null)
					return CurrentSelectedCall.CanRedirectCall;
				return false;
			}
		}
		#endregion
	}
}
