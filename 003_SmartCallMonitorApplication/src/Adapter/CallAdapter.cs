/*
 * Wraps a Call model for the call monitor views and the template engine, turning its contact,
 * number, time and status data into strings, images and flags. The constructor creates a contact
 * sub-adapter, subscribes to the model's duration and status events, then picks direction, type
 * and status templates and merges their images into one column object. Later changes reach the
 * view through property-change notifications raised by OnDurationUpdated, OnCallStatusChanged and
 * the two Invoke methods; all but OnCallStatusChanged marshal onto the WPF dispatcher first.
 * Properties tagged TemplateEngineSource are the named fields the template engine can read. Equals
 * and GetHashCode identify a call by called number, calling line and start time.
 */
namespace SmartCallMonitorApplication.Adapter
{
    // Base
    using System;
    using System.Globalization;
    using System.Text;
    using System.Windows;

    // Jam
    using Jam.ExtensionMethods;
    using Jam.TemplateEngine;

    // GUI
    using GUI.MainWindow.Misc;

    // CallMonitor
    using Core.ViewModelAdapterBase;
    using Models;

    /// <summary>
    /// One adapter is built per Call and holds it as Model through AdapterBase. Text, image and
    /// tooltip data for direction, type and status are chosen once in the constructor, and only the
    /// status data is changed afterwards.
    /// </summary>
    [Serializable]
    public class CallAdapter: AdapterBase<Call>
    {
        #region static
        /// <summary>
        /// The icon bitmaps are static and loaded from resources once when the type initializes, so
        /// every adapter shares the same Bitmap instances. cTransparentBitmap is the blank icon
        /// used for test and unknown values.
        /// </summary>
        public static readonly System.Drawing.Bitmap cTransparentBitmap =
            Properties.Resources.transparent;

        public static readonly System.Drawing.Bitmap cCallStatusConnectedBitmap =
            Properties.Resources.call_status_connected_64;

        public static readonly System.Drawing.Bitmap cCallStatusFinishedBitmap =
            Properties.Resources.call_status_finished_64;

        public static readonly System.Drawing.Bitmap cCallStatusMissedBitmap =
            Properties.Resources.call_status_missed_64;

        public static readonly System.Drawing.Bitmap cCallStatusOnHoldBitmap =
            Properties.Resources.call_status_held_64;

        public static readonly System.Drawing.Bitmap cCallStatusRingingBitmap =
            Properties.Resources.call_status_ringing_64;

        public static readonly System.Drawing.Bitmap cCallStatusUnknownBitmap =
            Properties.Resources.call_status_unknown_64;

        public static readonly System.Drawing.Bitmap cCallDirectionIncomingBitmap =
            Properties.Resources.call_incoming_64;

        public static readonly System.Drawing.Bitmap cCallDirectionOutgoingBitmap =
            Properties.Resources.call_outgoing_64;

        /// <summary>
        /// Type icons are chosen by CallType in the constructor; Internal and Inbound share the
        /// intern icon, and Outbound picks one by number length.
        /// </summary>
        public static readonly System.Drawing.Bitmap cCallTypeInternBitmap =
            Properties.Resources.call_intern_64;

        public static readonly System.Drawing.Bitmap cCallTypeExternBitmap =
            Properties.Resources.call_extern_64;
        #endregion

        #region construction
        /// <summary>
        /// Order matters here: the three switches read CallDirection, CallType, CalledNumber and
        /// CallStatus from the model, and CallInfoData is assembled last because it copies the
        /// Image of each template chosen by those switches.
        /// </summary>
        public CallAdapter(Call pModel)
            : base(pModel)
        {
            // Create adapter
            ContactAdapter = new ContactAdapter(Model.ContactModel);

            // Register event listener
            pModel.DurationUpdated += OnDurationUpdated;
            // These subscriptions link this adapter to the model's events; InvokeOnCallEnd later
            // removes only the DurationUpdated handler.
            pModel.CallInfo.CallStatusChanged += OnCallStatusChanged;

            // Create templates
            // Call Directions
            switch (CallDirection)
            {
                // Each template gets its icon followed by the same localized label for both text
                // arguments, and the direction string is set to that same label.
                case CallInfo.CallDirection.Incoming:
                    CallDirectionTemplateData = new TextOrImageTemplateData(cCallDirectionIncomingBitmap, Properties.Resources.Incoming, Properties.Resources.Incoming);
                    CallDirectionString = Properties.Resources.Incoming;
                    break;
                case CallInfo.CallDirection.Outgoing:
                    CallDirectionTemplateData = new TextOrImageTemplateData(cCallDirectionOutgoingBitmap, Properties.Resources.Outgoing, Properties.Resources.Outgoing);
                    CallDirectionString = Properties.Resources.Outgoing;
                    break;
                case CallInfo.CallDirection.Test:
                    CallDirectionTemplateData = new TextOrImageTemplateData(cTransparentBitmap, "Test", "Test");
                    CallDirectionString = "Test";
                    break;
                // Any direction outside the three named values gets the blank icon and the
                // localized unknown label.
                default:
                    CallDirectionTemplateData = new TextOrImageTemplateData(cTransparentBitmap, Properties.Resources.Unknown, Properties.Resources.Unknown);
                    CallDirectionString = Properties.Resources.Unknown;
                    break;
            }

            // Call Types
            switch (CallType)
            {
                // Internal has no body of its own, so it falls through and shares the intern
                // template with Inbound.
                case CallInfo.CallType.Internal:
                case CallInfo.CallType.Inbound:
                    CallTypeTemplateData = new TextOrImageTemplateData(cCallTypeInternBitmap, "Intern", "Intern");
                    CallTypeString = "Intern";
                    break;
                case CallInfo.CallType.External:
                    CallTypeTemplateData = new TextOrImageTemplateData(cCallTypeExternBitmap, "Extern", "Extern");
                    CallTypeString = "Extern";
                    break;
                case CallInfo.CallType.Outbound:
                    {
                        // An outbound call with an empty number matches neither branch, so
                        // it falls back to the unknown template and string.
                        // CallInfoData.CallTypeImage below then reads from that template.
                        if (!CalledNumber.IsNullOrEmpty())
                        {
                            // A called number of at most three characters counts as internal. For
                            // example, "123" gives Intern, while "0301234" gives Extern.
                            if (CalledNumber.Length <= 3)
                            {
                                // internal
                                CallTypeTemplateData = new TextOrImageTemplateData(cCallTypeInternBitmap, "Intern", "Intern");
                                CallTypeString = "Intern";
                            }
                            else
                            {
                                CallTypeTemplateData = new TextOrImageTemplateData(cCallTypeExternBitmap, "Extern", "Extern");
                                CallTypeString = "Extern";
                            }
                        }
                        else
                        {
                            CallTypeTemplateData = new TextOrImageTemplateData(cTransparentBitmap, Properties.Resources.Unknown, Properties.Resources.Unknown);
                            CallTypeString = Properties.Resources.Unknown;
                        }

                        break;
                    }
                case CallInfo.CallType.Test:
                    CallTypeTemplateData = new TextOrImageTemplateData(cTransparentBitmap, "Test", "Test");
                    CallTypeString = "Test";
                    break;
                default:
                    CallTypeTemplateData = new TextOrImageTemplateData(cTransparentBitmap, Properties.Resources.Unknown, Properties.Resources.Unknown);
                    // The chained assignment runs right to left: the unknown label goes into the
                    // template's Text, then its ImageToolTip, then CallTypeString.
                    CallTypeString = CallTypeTemplateData.ImageToolTip = CallTypeTemplateData.Text = Properties.Resources.Unknown;
                    break;
            }

            // Call States
            switch (CallStatus)
            {
                // The status chosen here must match the case labels in OnCallStatusChanged, which
                // later rewrites this same template object in place instead of creating a new one.
                case CallInfo.CallStatus.Connected:
                    CallStatusTemplateData = new TextOrImageTemplateData(cCallStatusConnectedBitmap, Properties.Resources.CallStatus_Connected, Properties.Resources.CallStatus_Connected);
                    CallStatusString = Properties.Resources.CallStatus_Connected;
                    break;
                case CallInfo.CallStatus.Finished:
                    CallStatusTemplateData = new TextOrImageTemplateData(cCallStatusFinishedBitmap, Properties.Resources.CallStatus_Finished, Properties.Resources.CallStatus_Finished);
                    CallStatusString = Properties.Resources.CallStatus_Finished;
                    break;
                case CallInfo.CallStatus.Missed:
                    CallStatusTemplateData = new TextOrImageTemplateData(cCallStatusMissedBitmap, Properties.Resources.CallStatus_Missed, Properties.Resources.CallStatus_Missed);
                    CallStatusString = Properties.Resources.CallStatus_Missed;
                    break;
                case CallInfo.CallStatus.OnHold:
                    CallStatusTemplateData = new TextOrImageTemplateData(cCallStatusOnHoldBitmap, Properties.Resources.CallStatus_OnHold, Properties.Resources.CallStatus_OnHold);
                    CallStatusString = Properties.Resources.CallStatus_OnHold;
                    break;
                case CallInfo.CallStatus.Ringing:
                    CallStatusTemplateData = new TextOrImageTemplateData(cCallStatusRingingBitmap, Properties.Resources.CallStatus_Ringing, Properties.Resources.CallStatus_Ringing);
                    CallStatusString = Properties.Resources.CallStatus_Ringing;
                    break;
                case CallInfo.CallStatus.Unknown:
                    CallStatusTemplateData = new TextOrImageTemplateData(cCallStatusUnknownBitmap, Properties.Resources.CallStatus_Unknown, Properties.Resources.CallStatus_Unknown);
                    CallStatusString = Properties.Resources.CallStatus_Unknown;
                    break;
                // A status outside the named members gets the blank icon but still the unknown
                // status label, unlike the Unknown case, which has its own icon.
                default:
                    CallStatusTemplateData = new TextOrImageTemplateData(cTransparentBitmap, Properties.Resources.CallStatus_Unknown, Properties.Resources.CallStatus_Unknown);
                    CallStatusString = Properties.Resources.CallStatus_Unknown;
                    break;
            }

            // CallInfoData.Text is a snapshot of CallInfoString taken at construction. Later
            // notifications raise CallInfoString itself, but nothing here rewrites this Text.
            CallInfoData = new CallInfoColumnData();
            CallInfoData.Text = CallInfoString;
            CallInfoData.CallDirectionImage = CallDirectionTemplateData.Image;
            CallInfoData.CallTypeImage = CallTypeTemplateData.Image;
            // The status image is the only one OnCallStatusChanged replaces later; the direction
            // and type images stay fixed for the adapter's lifetime.
            CallInfoData.CallStatusImage = CallStatusTemplateData.Image;
        }
        #endregion construction

        #region properties
        private ContactAdapter m_ContactAdapter;
        /// <summary>
        /// The constructor sets this once from Model.ContactModel; the setter raises a change
        /// notification so a view bound to it sees any replacement.
        /// </summary>
        public ContactAdapter ContactAdapter
        {
            get
            {
                return m_ContactAdapter;
            }

            set
            {
                m_ContactAdapter = value;
                OnPropertyChanged(() => ContactAdapter);
            }
        }

        /// <summary>
        /// The engine key and the property name differ here: templates ask for CustomerId and
        /// receive the contact's Id.
        /// </summary>
        [TemplateEngineSource("CustomerId")]
        public string Id
        {
            get
            {
                return Model.ContactModel.Id;
            }
        }

        [TemplateEngineSource("FullName")]
        public string Fullname
        {
            get
            {
                // First and last name are joined with a single space, so a missing first name
                // leaves a leading space.
                return Model.ContactModel.FirstName + " " + Model.ContactModel.LastName;
            }
        }

        [TemplateEngineSource("CompanyName")]
        public string CompanyName
        {
            get
            {
                return Model.ContactModel.CompanyName;
            }
        }

        [TemplateEngineSource("FirstName")]
        public string FirstName
        {
            get
            {
                return Model.ContactModel.FirstName;
            }
        }

        [TemplateEngineSource("LastName")]
        public string LastName
        {
            get
            {
                return Model.ContactModel.LastName;
            }
        }

        public string ContactDataString
        {
            get
            {
                // InvokeOnContactUpdate raises a notification for this property so its text is
                // read again after the contact changes.
                return Model.ContactModel.ToString();
            }
        }

        public Models.ContactData.ContactInfo ContactData
        {
            get
            {
                return Model.ContactModel.ContactData;
            }
        }

        public string Picture
        {
            get
            {
                // The default picture path is returned both when the contact has no picture object
                // and when it has one without picture data; only real data yields SourcePath.
                if (Model.ContactModel.Picture == null)
                {
                    return Models.ContactData.Picture.cDefaultPicPath;
                }
                else if (Model.ContactModel.Picture.HasPictureData)
                {
                    return Model.ContactModel.Picture.SourcePath;
                }
                else
                {
                    return Models.ContactData.Picture.cDefaultPicPath;
                }
            }
        }

        [TemplateEngineSource("PrimaryEmail")]
        public string PrimaryEmailAddress
        {
            get
            {
                // The Count check guards the primary lookup, so a contact without email addresses
                // yields an empty string instead of reaching PrimaryEmailAddress.
                if (Model.ContactModel.ContactData.EmailAddresses.Count > 0)
                {
                    return Model.ContactModel.ContactData.PrimaryEmailAddress.Address;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        [TemplateEngineSource("Emails")]
        public string EmailAddresses
        {
            get
            {
                string t_Email = string.Empty;

                // Each entry is appended through its ToString with a trailing newline, so two
                // entries give a, newline, b, newline, and an empty list gives an empty string.
                foreach (Models.ContactData.Email i_Email in Model.ContactModel.ContactData.EmailAddresses)
                {
                    t_Email += i_Email + "\n";
                }

                return t_Email;
            }
        }

        [TemplateEngineSource("PrimaryPhoneNumber")]
        public string PrimaryPhoneNumber
        {
            get
            {
                // Same guard as PrimaryEmailAddress: with no phone numbers the primary number is
                // never touched and an empty string is returned.
                if (Model.ContactModel.ContactData.PhoneNumbers.Count > 0)
                {
                    return Model.ContactModel.ContactData.PrimaryPhoneNumber.FormattedNumber;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        [TemplateEngineSource("PhoneNumbers")]
        public string PhoneNumbers
        {
            get
            {
                string t_Phone = string.Empty;

                // This uses each number's FormattedNumber instead of the raw value, with the same
                // trailing-newline layout as EmailAddresses.
                foreach (Models.ContactData.PhoneNumber phoneNumber in Model.ContactModel.ContactData.PhoneNumbers)
                {
                    t_Phone = t_Phone + phoneNumber.FormattedNumber + "\n";
                }

                return t_Phone;
            }
        }

        [TemplateEngineSource("PrimaryAddress")]
        public string PrimaryAddress
        {
            get
            {
                // The Count check keeps PrimaryAddress from being read when the contact has no
                // addresses.
                if (Model.ContactModel.ContactData.Addresses.Count > 0)
                {
                    return Model.ContactModel.ContactData.PrimaryAddress.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        [TemplateEngineSource("Addresses")]
        public string Addresses
        {
            get
            {
                string content = string.Empty;

                foreach (Models.ContactData.Address a in Model.ContactModel.ContactData.Addresses)
                {
                    content = content + a + "\n";
                }

                return content;
            }
        }

        [TemplateEngineSource("Country")]
        public string Country
        {
            get
            {
                // Country comes from the Call model, not from the contact, and may be null;
                // templates then get an empty string.
                if (Model.Country != null)
                {
                    return Model.Country.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string Notes
        {
            get
            {
                return Model.Notes;
            }

            set
            {
                // Writes straight through to the model and raises no change notification.
                Model.Notes = value;
            }
        }

        public string LookedUpBy
        {
            get
            {
                return Model.ContactModel.LookedUpBy;
            }
        }

        [TemplateEngineSource("CallInfo")]
        public string CallInfoString
        {
            get
            {
                // Every occurrence of the raw called number in the call info text is replaced by
                // its formatted form. The empty check keeps String.Replace from receiving an empty
                // search value, which it rejects with an exception.
                if (!CalledNumber.IsNullOrEmpty())
                {
                    return Model.CallInfo.ToString().Replace(CalledNumber, FormattedNumber);
                }

                return Model.CallInfo.ToString();
            }
        }

        public string LineInformation
        {
            get
            {
                StringBuilder lineInformation = new StringBuilder();

                // The number line uses the raw CalledNumber from CallInfo, not FormattedNumber.
                // The redirect line is added only when a redirecting number exists, and the line
                // name always comes last.
                lineInformation.AppendLine(string.Format(Properties.Resources.Number + ": {0}", Model.CallInfo.CalledNumber));
                if (!Model.CallInfo.RedirectingNumber.IsNullOrEmpty())
                {
                    lineInformation.AppendLine(string.Format("{0}: {1}", Properties.Resources.Call_Via, Model.CallInfo.RedirectingNumber));
                }

                lineInformation.AppendLine(Model.CallInfo.LineName);

                return lineInformation.ToString();
            }
        }

        /// <summary>
        /// Set once in the constructor; OnCallStatusChanged changes its CallStatusImage in place.
        /// </summary>
        public CallInfoColumnData CallInfoData
        {
            get; set;
        }

        public CallInfo.CallType CallType
        {
            get
            {
                return Model.CallInfo.Type;
            }
        }

        [TemplateEngineSource("CallType")]
        public string CallTypeString
        {
            get; set;
        }

        public TextOrImageTemplateData CallTypeTemplateData
        {
            get; set;
        }

        public bool IsIncomingCall
        {
            get
            {
                // Internal and External count as incoming, while Outbound and Inbound count as
                // outgoing. Test and any other value make both IsIncomingCall and IsOutgoingCall
                // false.
                if (CallType == CallInfo.CallType.Internal
                    || CallType == CallInfo.CallType.External)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsOutgoingCall
        {
            get
            {
                if (CallType == CallInfo.CallType.Outbound
                    || CallType == CallInfo.CallType.Inbound)
                {
                    return true;
                }

                return false;
            }
        }

        public bool CanAnswerCall
        {
            get
            {
                // The Can flags read Model.Flags on every access; this adapter raises no
                // notifications when they change.
                return Model.Flags.CanAnswer;
            }
        }

        public bool CanDropCall
        {
            get
            {
                return Model.Flags.CanDrop;
            }
        }

        public bool CanHoldCall
        {
            get
            {
                return Model.Flags.CanHold;
            }
        }

        public bool CanUnholdCall
        {
            get
            {
                return Model.Flags.CanUnhold;
            }
        }

        public bool CanRedirectCall
        {
            get
            {
                return Model.Flags.CanRedirect;
            }
        }

        public bool CanTransferCall
        {
            get
            {
                return Model.Flags.CanTransfer;
            }
        }

        public int CallId
        {
            get
            {
                return Model.CallInfo.Id;
            }
        }

        public CallInfo.CallStatus CallStatus
        {
            get
            {
                return Model.CallInfo.Status;
            }
        }

        public CallInfo.CallDirection CallDirection
        {
            get
            {
                return Model.CallInfo.Direction;
            }
        }

        [TemplateEngineSource("CallStatus")]
        public string CallStatusString
        {
            get; set;
        }

        public TextOrImageTemplateData CallStatusTemplateData
        {
            get; set;
        }

        [TemplateEngineSource("CallDirection")]
        public string CallDirectionString
        {
            get; set;
        }

        public TextOrImageTemplateData CallDirectionTemplateData
        {
            get; set;
        }

        public string CallLineName
        {
            get
            {
                return Model.CallInfo.LineName;
            }
        }

        public int LinePermanentId
        {
            get
            {
                return Model.CallInfo.CallingLinePermanentId;
            }
        }

        public string CallingLine
        {
            get
            {
                // Formats with invariant number rules, so the id text does not vary with the
                // user's culture.
                return Model.CallInfo.CallingLinePermanentId.ToString(CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        [TemplateEngineSource("CalledNumber")]
        public string CalledNumber
        {
            get
            {
                // Reading this property has a side effect: a null number on the model is replaced
                // by an empty string, so every later reader of Model.CallInfo.CalledNumber sees
                // empty instead of null.
                if (Model.CallInfo.CalledNumber == null)
                {
                    Model.CallInfo.CalledNumber = string.Empty;
                }

                return Model.CallInfo.CalledNumber;
            }
        }

        public bool HasRedirectingNumber
        {
            get
            {
                return !Model.CallInfo.RedirectingNumber.IsNullOrEmpty();
            }
        }

        public string RedirectingNumber
        {
            get
            {
                bool isEmpty = Model.CallInfo.RedirectingNumber.IsNullOrEmpty();

                if (isEmpty)
                {
                    return string.Empty;
                }

                return Model.CallInfo.RedirectingNumber;
            }
        }

        [TemplateEngineSource("FormattedNumber")]
        public string FormattedNumber
        {
            get
            {
                // A formatted number is built only when the international prefix, area code and
                // local code are all present; otherwise the raw CalledNumber is returned. For
                // example, with prefix "41", area "44" and local "1234567", the result is
                // "044/1234567" if the current region's prefix is also "41", and "+41 44/1234567"
                // if it is not.
                if (!Model.CallInfo.InternationalPrefix.IsNullOrEmpty())
                {
                    if (!Model.CallInfo.LocalAreaCode.IsNullOrEmpty())
                    {
                        if (!Model.CallInfo.LocalCode.IsNullOrEmpty())
                        {
                            if (Model.CallInfo.InternationalPrefix == Core.Manager.CallMonitorManager.CurrentRegionInternationalPrefix)
                            {
                                return "0" + Model.CallInfo.LocalAreaCode + "/" + Model.CallInfo.LocalCode;
                            }

                            return string.Concat("+", Model.CallInfo.InternationalPrefix, " ", Model.CallInfo.LocalAreaCode, "/", Model.CallInfo.LocalCode);
                        }
                    }
                }

                return CalledNumber;
            }
        }

        public string TimeData
        {
            get
            {
                // Builds three lines joined by newlines. Each label resource is followed directly
                // by its value, and no separator is added here.
                return string.Concat(Properties.Resources.StartTime_lowercase, CallStartTime, "\n", Properties.Resources.EndTime_lowercase, CallEndTimeString, "\n", Properties.Resources.Duration_lowercase, CallDuration);
            }
        }

        [TemplateEngineSource("CallStartTime")]
        public string CallStartTime
        {
            get
            {
                // Uses the current culture, so the text changes with the user's locale;
                // CallStartDateTime exposes the unformatted value.
                return Model.CallInfo.StartTime.ToString(CultureInfo.CurrentCulture);
            }
        }

        public DateTime CallDate
        {
            get
            {
                return CallStartDateTime.Date;
            }
        }

        public DateTime CallStartDateTime
        {
            get
            {
                return Model.CallInfo.StartTime;
            }
        }

        [TemplateEngineSource("CallEndTime")]
        public string CallEndTimeString
        {
            get
            {
                // Invalid call info takes precedence over every other state. Otherwise, an EndTime
                // of zero ticks, which is the default DateTime, means the call has not ended, and
                // the in-progress label is shown.
                if (!Model.CallInfo.IsInfoValid)
                {
                    return Properties.Resources.CallEndTime_Invalid;
                }

                if (Model.CallInfo.EndTime.Ticks == 0)
                {
                    return Properties.Resources.CallEndTime_InProgress;
                }

                return Model.CallInfo.EndTime.ToString(CultureInfo.CurrentCulture);
            }
        }

        public string MonitoredBy
        {
            get
            {
                return Model.CallInfo.MonitoredBy;
            }
        }

        public string TimeOfCall
        {
            get
            {
                return Model.CallInfo.StartTime.ToLongTimeString();
            }
        }

        [TemplateEngineSource("CallDuration")]
        public string CallDuration
        {
            get
            {
                // Duration is stored in ticks. For example, 90 minutes is 54,000,000,000 ticks and
                // formats as "01:30:00".
                return TimeSpan.FromTicks(Model.CallInfo.Duration).ToString(@"hh\:mm\:ss");
            }
        }

        public int DurationInMinutes
        {
            get
            {
                // The cast truncates toward zero, so 90.9 minutes gives 90.
                return (int)TimeSpan.FromTicks(Model.CallInfo.Duration).TotalMinutes;
            }
        }

        /// <summary>
        /// Called from another thread to refresh ui
        /// </summary>
        public void InvokeOnContactUpdate()
        {
            // Dispatcher.Invoke is synchronous, so the calling worker thread blocks until the UI
            // thread has raised both notifications.
            Application.Current.Dispatcher.Invoke((System.Action)(() =>
            {
                OnPropertyChanged(() => CallInfoString);
                OnPropertyChanged(() => ContactDataString);
            }));
        }

        /// <summary>
        /// Called from another thread to refresh ui
        /// </summary>
        public void InvokeOnCallEnd()
        {
            Application.Current.Dispatcher.Invoke((System.Action)(() =>
            {
                OnPropertyChanged(() => CallEndTimeString);
                OnPropertyChanged(() => TimeData);
            }));

            // Removing the handler after the final UI refresh stops later duration ticks from
            // reaching this adapter; the status handler stays subscribed.
            Model.DurationUpdated -= OnDurationUpdated;
        }

        private void OnDurationUpdated()
        {
            // All four properties are read again after each duration tick; CallDuration,
            // DurationInMinutes and TimeData derive from the model's duration.
            Application.Current.Dispatcher.Invoke((System.Action)(() =>
            {
                OnPropertyChanged(() => CallDuration);
                OnPropertyChanged(() => DurationInMinutes);
                OnPropertyChanged(() => CallInfoString);
                OnPropertyChanged(() => TimeData);
            }));
        }

        private void OnCallStatusChanged()
        {
            // HINT: update icon string and bitmap
            switch (CallStatus)
            {
                case CallInfo.CallStatus.Connected:
                    // The new icon is written into both the status template and CallInfoData. The
                    // label is chained right to left into Text, ImageToolTip and CallStatusString,
                    // so all three stay identical.
                    CallStatusTemplateData.Image = CallInfoData.CallStatusImage = cCallStatusConnectedBitmap;
                    CallStatusString = CallStatusTemplateData.ImageToolTip = CallStatusTemplateData.Text = Properties.Resources.CallStatus_Connected;

                    break;
                case CallInfo.CallStatus.Finished:
                    CallStatusTemplateData.Image = CallInfoData.CallStatusImage = cCallStatusFinishedBitmap;
                    CallStatusString = CallStatusTemplateData.ImageToolTip = CallStatusTemplateData.Text = Properties.Resources.CallStatus_Finished;

                    break;
                case CallInfo.CallStatus.Missed:
                    CallStatusTemplateData.Image = CallInfoData.CallStatusImage = cCallStatusMissedBitmap;
                    CallStatusString = CallStatusTemplateData.ImageToolTip = CallStatusTemplateData.Text = Properties.Resources.CallStatus_Missed;

                    break;
                case CallInfo.CallStatus.OnHold:
                    CallStatusTemplateData.Image = CallInfoData.CallStatusImage = cCallStatusOnHoldBitmap;
                    CallStatusString = CallStatusTemplateData.ImageToolTip = CallStatusTemplateData.Text = Properties.Resources.CallStatus_OnHold;

                    break;
                case CallInfo.CallStatus.Ringing:
                    CallStatusTemplateData.Image = CallInfoData.CallStatusImage = cCallStatusRingingBitmap;
                    CallStatusString = CallStatusTemplateData.ImageToolTip = CallStatusTemplateData.Text = Properties.Resources.CallStatus_Ringing;

                    break;
                case CallInfo.CallStatus.Unknown:
                    CallStatusTemplateData.Image = CallInfoData.CallStatusImage = cCallStatusUnknownBitmap;
                    CallStatusString = CallStatusTemplateData.ImageToolTip = CallStatusTemplateData.Text = Properties.Resources.CallStatus_Unknown;

                    break;
                default:
                    // Status values outside the named members get the blank icon with the unknown
                    // label, matching the constructor's default branch.
                    CallStatusTemplateData.Image = CallInfoData.CallStatusImage = cTransparentBitmap;
                    CallStatusString = CallStatusTemplateData.ImageToolTip = CallStatusTemplateData.Text = Properties.Resources.CallStatus_Unknown;
                    break;
            }

            // Only CallStatusString is announced here; the template and column objects were
            // changed in place.
            OnPropertyChanged(() => CallStatusString);
        }

        public string DisplayName
        {
            get
            {
                // Joins the line name and contact id as "line, id"; the comma and space stay even
                // when either part is empty.
                return string.Format(CultureInfo.CurrentCulture.NumberFormat, "{0}, {1}", new string[2]
                {
                    Model.CallInfo.LineName, Model.ContactId
                });
            }
        }

        public string ContactName
        {
            get
            {
                string content = string.Empty;

                // Company name takes precedence. Otherwise the last name is used, with ", " and
                // the first name appended when present. For last name "L" and first name "F" the
                // result is "L, F", while a first name alone gives an empty string.
                if (!string.IsNullOrEmpty(CompanyName))
                {
                    content = CompanyName;
                }
                else
                {
                    if (!string.IsNullOrEmpty(LastName))
                    {
                        content = LastName;
                        if (!string.IsNullOrEmpty(FirstName))
                        {
                            content = content + ", " + FirstName;
                        }
                    }
                }

                return content;
            }
        }
        #endregion properties

        #region object functions
        /// <summary>
        /// An adapter equals another adapter or a Call model when the called number, calling line
        /// id and start time in ticks all match. Null and any other type are unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj is CallAdapter)
            {
                CallAdapter callAdapter = obj as CallAdapter;

                if (CalledNumber != callAdapter.CalledNumber)
                {
                    return false;
                }

                if (LinePermanentId != callAdapter.LinePermanentId)
                {
                    return false;
                }

                if (CallStartDateTime.Ticks != callAdapter.CallStartDateTime.Ticks)
                {
                    return false;
                }
            }
            else if (obj is Call)
            {
                Call call = obj as Call;

                // Reads the model's fields directly, so a Call can be matched against adapters
                // without wrapping it in a new adapter first.
                if (CalledNumber != call.CallInfo.CalledNumber)
                {
                    return false;
                }

                if (LinePermanentId != call.CallInfo.CallingLinePermanentId)
                {
                    return false;
                }

                if (CallStartDateTime.Ticks != call.CallInfo.StartTime.Ticks)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Combines only the called number and line id and leaves the start time out; objects
            // that are equal under Equals still share a hash, because both fields take part in
            // Equals.
            return CalledNumber.GetHashCode() ^ LinePermanentId.GetHashCode();
        }
        #endregion object functions
    }
}
