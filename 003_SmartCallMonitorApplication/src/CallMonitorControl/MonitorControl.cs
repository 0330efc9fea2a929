/*
 * Connects call-source wrappers to number parsing, reverse lookup, journaling, contact storage and
 * speaker muting. Wrappers raise new-call, past-call, state-change and info-change events. The
 * handlers wired in AddWrapperPlugin route these events into QueueProcessCall. That method checks
 * the DataRepository's current-call list so each call is sent through ProcessCall once.
 * ProcessCall runs, in order: parsers, pre-lookup journals, lookups by priority, country tagging,
 * journals, beep and mute timer, storage, and the popup. The state-change handlers update the
 * stored current call, route missed calls to the missed-call journals and the CallMissed event,
 * and remove ended calls. A single static TapiManager, guarded by one lock, is shared by every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Media;
using System.Threading;
using Jam.ExtensionMethods;
using Jam.Observables;
using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.CallMonitorControl.CallInformationHandler;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginJournal;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginNumberParser;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper.MonitorControlEventArgs;
using SmartCallMonitorApplication.Core.ApplicationEventArgs;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.DataAccess.DataEventArgs;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;
using SmartCallMonitorApplication.Models.Filter;
using CallMonitorControl.CallPluginLookup;
using CallMonitorControl.CallPluginWrapper;

using JulMar.Atapi;
using CoreAudioApi;
using Jam.Utils;

using Address = SmartCallMonitorApplication.Models.ContactData.Address;
using CallStatus = SmartCallMonitorApplication.Models.CallInfo.CallStatus;
using Phone = SmartCallMonitorApplication.Models.ContactData.PhoneNumber;
using NewCallEventArgs = SmartCallMonitorApplication.Core.ApplicationEventArgs.NewCallEventArgs;
using SmartCallMonitorApplication.Core.Helper;

namespace SmartCallMonitorApplication.CallMonitorControl
{
    /// <summary>
    /// Plugin lists and sound state belong to each instance, but the TAPI manager fields are
    /// static. Every MonitorControl therefore works with the one manager that the last
    /// InitTapiManager call created.
    /// </summary>
    public class MonitorControl : ObservableObject
    {
        #region Fields

        /// <summary>
        /// Holds the current-call list that QueueProcessCall and the state handlers search and
        /// prune. It also stores finished calls and contacts. UpdateSound reads its CurrentCalls
        /// count to decide when to restore the speaker.
        /// </summary>
        private readonly DataRepository m_DataRepository;
        /// <summary>
        /// ProcessCall assigns a new Timer here each time a call is processed with MuteSoundOnCall
        /// on. UpdateSound disposes whichever timer this field refers to once no current calls
        /// remain and the device is muted.
        /// </summary>
        private Timer m_CheckSoundMuteTimer;
        /// <summary>
        /// Mute state of the device as the user left it. It is read once at construction and then
        /// refreshed by volume notifications while m_UpdateSound is true. UpdateSound unmutes after
        /// a call only when this is false, so a speaker the user had muted stays muted.
        /// </summary>
        private bool m_WasSoundMuted;
        /// <summary>
        /// True while the monitor is not holding the mute. UpdateSound clears it just before muting
        /// for a call, so the notification caused by that mute is not recorded as the user's
        /// choice. It is set back to true when the mute is released.
        /// </summary>
        private bool m_UpdateSound;
        /// <summary>
        /// Default playback endpoint for the multimedia role. It is assigned only in the
        /// constructor, and only when the OS check passes and the enumerator call succeeds.
        /// </summary>
        private MMDevice m_SoundDevice;
        /// <summary>
        /// Static lock shared by InitTapiManager and ShutdownTapiManager, so creating and tearing
        /// down the shared manager never interleave between threads.
        /// </summary>
        private static object m_LockObj = new object();

        /// <summary>
        /// Holds the result of the last Initialize call. ShutdownTapiManager calls Shutdown only
        /// when this is true, so a manager whose initialization failed is discarded without a
        /// shutdown call.
        /// </summary>
        private static bool m_TapiManagerInitialized;
        /// <summary>
        /// Shared by all instances. It is null after ShutdownTapiManager until InitTapiManager runs
        /// again.
        /// </summary>
        private static TapiManager m_TapiManagerInstance;

        //Default plugins
        private List<ICallPluginNumberParser> m_NumberParserList;
        /// <summary>
        /// Kept sorted by Priority through SortPlugins when plugins arrive via RegisterPlugin.
        /// LookupCall and RefreshContactDataWithLookup still order by Priority themselves.
        /// </summary>
        private List<ICallPluginLookup> m_LookupPluginList;
        /// <summary>
        /// Run in registration order. Unlike lookups and parsers, journals are never sorted.
        /// </summary>
        private List<ICallPluginJournal> m_JournalPluginList;
        /// <summary>
        /// Every wrapper in this list is shut down by StopCallMonitor, but only active ones are
        /// started by StartCallMonitor.
        /// </summary>
        private List<ICallPluginWrapper> m_WrapperPluginList;
        // Journals that StopCallMonitor stopped; StartCallMonitor starts them again.
        private List<ICallPluginJournal> m_StoppedJournalList = new List<ICallPluginJournal>();

        /// <summary>
        /// Consulted only by GetCallInformationHandler, which skips inactive entries.
        /// </summary>
        private List<ICallerInformationHandler> m_CallerInformationHandlerList;

        /// <summary>
        /// Set true by StartCallMonitor after the wrappers are initialized, and false by
        /// StopCallMonitor.
        /// </summary>
        private bool m_Active;

        #endregion

        #region Properties

        /// <summary>
        /// TAPI Manager instance
        /// </summary>
        public static TapiManager TapiManagerInstance
        {
            // Returns the shared static instance, which may be null between a shutdown and the
            // next InitTapiManager.
            get { return m_TapiManagerInstance; }
        }

        /// <summary>
        /// Returns a list of all registered number parser plugins.
        /// </summary>
        public List<ICallPluginNumberParser> NumberParserList
        {
            // Creates the list on first access if the field is null. The constructor already
            // assigns every list, so this branch only matters if a field is later set to null. The
            // other list properties follow the same pattern.
            get { return m_NumberParserList ?? ( m_NumberParserList = new List<ICallPluginNumberParser>() ); }
        }

        /// <summary>
        /// Returns a list of all registered lookup plugins.
        /// </summary>
        public List<ICallPluginLookup> LookupPluginList
        {
            get { return m_LookupPluginList ?? ( m_LookupPluginList = new List<ICallPluginLookup>() ); }
        }

        /// <summary>
        /// Returns a list of all registered journal plugins.
        /// </summary>
        public List<ICallPluginJournal> JournalPluginList
        {
            get { return m_JournalPluginList ?? ( m_JournalPluginList = new List<ICallPluginJournal>() ); }
        }

        /// <summary>
        /// Returns a list of all registered wrapper plugins.
        /// </summary>
        public List<ICallPluginWrapper> WrapperPluginList
        {
            get { return m_WrapperPluginList ?? ( m_WrapperPluginList = new List<ICallPluginWrapper>() ); }
        }

        /// <summary>
        /// Returns a list of all registered call information handlers.
        /// </summary>
        public List<ICallerInformationHandler> CallerInformationHandlerList
        {
            get { return m_CallerInformationHandlerList ?? ( m_CallerInformationHandlerList = new List<ICallerInformationHandler>() ); }
        }

        /// <summary>
        /// Activate/Deactivate call monitoring
        /// </summary>
        public bool Active
        {
            get { return m_Active; }
            set
            {
                // Assigning the current value returns early. Otherwise the setter only stores the
                // new value; starting or stopping wrappers is done by StartCallMonitor and
                // StopCallMonitor, not here.
                if ( value == m_Active )
                    return;
                m_Active = value;
            }
        }

        /// <summary>
        /// Determines whether to play a system sound on call
        /// </summary>
        public bool PlaySystemSoundOnCall { get; set; }

        /// <summary>
        /// Mute sound devices on call
        /// </summary>
        public bool MuteSoundOnCall { get; set; }

        /// <summary>
        /// Outlook folder to be used for contact database
        /// </summary>
        public string OutlookContactFolderPath { get; set; }

        /// <summary>
        /// Indicates whether to write new contacts to Outlook
        /// </summary>
        public bool WriteNewContactsToOutlook { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// A public delegate field rather than an event, so outside code can assign or invoke it
        /// directly. The handlers in this class report call changes through OnUpdateCallInformation
        /// instead.
        /// </summary>
        public EventHandler<CallChangedEventArgs> CallStatusUpdated;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public MonitorControl(DataRepository pDataRepository)
        {
            // Creates the shared TapiManager before anything else. Because the field is static,
            // constructing another MonitorControl replaces the instance that TapiManagerInstance
            // returns.
            InitTapiManager();

            m_DataRepository = pDataRepository;

            // Initialize lists
            m_NumberParserList = new List<ICallPluginNumberParser>();
            m_JournalPluginList = new List<ICallPluginJournal>();
            m_WrapperPluginList = new List<ICallPluginWrapper>();
            m_LookupPluginList = new List<ICallPluginLookup>();
            m_CallerInformationHandlerList = new List<ICallerInformationHandler>();

            //try to get sounddevice for muting endpoints
            if (DebugHelper.OperatingSystemIsMinWinVista())
            {
                try
                {
                    // Set true before probing. The catch below clears it only for one specific COM
                    // error code, so any other failure still reports a device as found.
                    CallMonitorManager.SoundDeviceFound = true;

                    var devEnumerator = new MMDeviceEnumerator();
                    // eRender with eMultimedia selects the default playback device used for media.
                    // Its volume object supplies both the mute flag and the change notifications.
                    m_SoundDevice = devEnumerator.GetDefaultAudioEndpoint(EDataFlow.eRender, ERole.eMultimedia);
                    // Subscribing lets the monitor follow mute changes made by the user, which
                    // OnAudioDeviceVolumeChanged records into m_WasSoundMuted.
                    m_SoundDevice.AudioEndpointVolume.OnVolumeNotification += OnAudioDeviceVolumeChanged;
                    // Captures the user's mute state at start, before the monitor ever changes it.
                    m_WasSoundMuted = m_SoundDevice.AudioEndpointVolume.Mute;

                    // Reached only if every step above succeeded. UpdateSound checks this flag
                    // before touching m_SoundDevice, which is unset when acquisition failed.
                    CallMonitorManager.SoundControlEnabled = true;
                }
                catch (COMException comEx)
                {
                    // Only this exact error code marks the device as missing. Every COM failure,
                    // this one included, still disables sound control and both sound options
                    // below.
                    if (comEx.ErrorCode == unchecked((int) 0x80070490))
                    {
                        CallMonitorManager.SoundDeviceFound = false;
                    }

                    DebugHelper.WriteLine(comEx.Message, DebugHelper.LogLevel.Error);

                    // These defaults apply at construction only. The properties stay settable, but
                    // UpdateSound keeps returning early because SoundControlEnabled is false.
                    MuteSoundOnCall = false;
                    PlaySystemSoundOnCall = false;
                    CallMonitorManager.SoundControlEnabled = false;
                }
                catch (Exception ex)
                {
                    DebugHelper.WriteLine(ex.Message, DebugHelper.LogLevel.Error);

                    MuteSoundOnCall = false;
                    PlaySystemSoundOnCall = false;
                    CallMonitorManager.SoundControlEnabled = false;
                }
            }
            else
            {
                CallMonitorManager.SoundControlEnabled = false;
                MuteSoundOnCall = false;
                PlaySystemSoundOnCall = false;
            }
            // Starts true so the first volume notifications are taken as the user's own mute
            // state.
            m_UpdateSound = true;


            
            LocalAreaHelper.Init();
            // The first argument and the new OutlookItemReference are passed as they are, and the
            // call's Async form returns without being awaited here.
            OutlookHelper.InitAsync(true, new OutlookItemReference());

            #region Init Parser

            // The parser singleton is switched on and pointed at this monitor. Whether it ends up
            // in NumberParserList depends on RegisterPlugin being called for it.
            TapiNumberParser.Instance.Active = true;
            TapiNumberParser.Instance.MonitorControl = this;

            #endregion

            #region Init Lookup

            // Lookup priorities run in ascending order in LookupCall. At priority 1 this plugin
            // would come first, but it starts inactive. RefreshContactDataWithLookup skips it by
            // type even when it is active.
            var stopLookup = new LookupStopLookup
                             {
                                 Active = false,
                                 Enabled = true,
                                 MonitorControl = this,
                                 Priority = 1
                             };

            // Priority 2 and active by default: internal contacts are tried before internal TAPI
            // lookup (3) and any external source.
            var internalLookup = new LookupInternalContacts(pDataRepository) { Active = true, MonitorControl = this, Priority = 2 };

            var internalTapiLookup = new LookupInternalTapi() { Active = true, MonitorControl = this, Priority = 3 };

            // The online lookups do not set Active here, so they keep that type's default. All
            // five share priority 7. Because OrderBy is a stable sort, ties keep their list order:
            // with the defaults, 4 runs before 5, 5 before 6, and the priority-7 group runs last
            // in registration order.
            var oertliche = new LookupOnline
                            {
                                ServiceName = "dasOertliche.de",
                                MonitorControl = this,
                                Priority = 7,
                                Service = LookupOnline.LookupService.Oertliche
                            };

            var telefonBuch = new LookupOnline
                              {
                                  ServiceName = "Telefonbuch.de",
                                  MonitorControl = this,
                                  Priority = 7,
                                  Service = LookupOnline.LookupService.Telefonbuch
                              };

            var telCh = new LookupOnline
                        {
                            ServiceName = "tel.local.ch",
                            MonitorControl = this,
                            Priority = 7,
                            Service = LookupOnline.LookupService.TelLocalCh
                        };

            var telAt = new LookupOnline
                        {
                            ServiceName = "telefonabc.at",
                            MonitorControl = this,
                            Priority = 7,
                            Service = LookupOnline.LookupService.Telefonabc
                        };

            var gevonden = new LookupOnline
                           {
                               ServiceName = "www.gevonden.cc",
                               MonitorControl = this,
                               Priority = 7,
                               Service = LookupOnline.LookupService.Gevonden
                           };

            var lookupOutlook = new LookupOutlook { Active = false, Enabled = true, MonitorControl = this, Priority = 4 };

            var googleLookup = new LookupGoogleContacts { Active = false, Enabled = true, MonitorControl = this, Priority = 5 };

            // Created only when VersionManager reports the database plugin as available; otherwise
            // database stays null.
            LookupDatabase database = null;
            if (VersionManager.IsDatabaseLookupPluginAvailable)
            {
                database = new LookupDatabase { Active = false, Enabled = true, MonitorControl = this, Priority = 6 };
            }
            #endregion

            #region Init Journal

            // Starts inactive with an empty FileName. ActOnType and ActOnStatus are both All, so
            // once switched on it is not filtered by call type or status.
            var textJournal = new TextCallJournal
                              {
                                  FileName = string.Empty,
                                  Active = false,
                                  ActBeforeLookup = false,
                                  Enabled = true,
                                  MonitorControl = this,
                                  ActOnType = CallInfo.CallType.All,
                                  ActOnStatus = CallInfo.CallStatus.All
                              };

            // The only journal created active. WriteToJournalsBeforeLookup excludes journals by
            // the Name string "AddToContactBook", not by this type.
            var addressbookJournal = new AddContactBookJournal(pDataRepository)
                                {
                                    Active = true,
                                    Enabled = true,
                                    ActBeforeLookup = false,
                                    AddGoogleContacts = false,
                                    AddOutlookContacts = false,
                                    MonitorControl = this
                                };

            var outlookJournal = new OutlookJournal { Active = false, Enabled = true, MonitorControl = this };

            // These two types are the ones WriteToMissedCallJournals writes to and WriteToJournals
            // leaves out, so they see a call only when it is missed.
            var outlookTaskJournal = new OutlookTaskOnMissedCalls { Active = false, Enabled = true, MonitorControl = this };

            var mailJournal = new SendMailOnMissedCallJournal() { Active = false, Enabled = true, MonitorControl = this };

            #endregion

            #region Init Wrapper

            // Lifecycle events from the TAPI wrapper go to CallMonitorManager. In the other
            // direction, the manager's RetryTapiInitUserRequest event calls back into the wrapper
            // to restart it.
            var tapiWrapper = new TAPICallWrapper { Active = false, MonitorControl = this };
            tapiWrapper.InitStarted += CallMonitorManager.Instance.OnTapiInitStarted;
            tapiWrapper.InitFinished += CallMonitorManager.Instance.OnTapiInitFinished;
            tapiWrapper.ShutdownStarted += CallMonitorManager.Instance.OnTapiShutdownStarted;
            tapiWrapper.ShutdownFinished += CallMonitorManager.Instance.OnTapiShutdownFinished;
            CallMonitorManager.Instance.RetryTapiInitUserRequest += tapiWrapper.OnTapiRestartUserRequest;

            // The NCID wrapper reports its lifecycle the same way but has no retry hookup.
            var ncidWrapper = new NCIDCallWrapper { Active = false, MonitorControl = this };
            ncidWrapper.InitStarted += CallMonitorManager.Instance.OnNcidInitStarted;
            ncidWrapper.InitFinished += CallMonitorManager.Instance.OnNcidInitFinished;
            ncidWrapper.ShutdownStarted += CallMonitorManager.Instance.OnNcidShutdownStarted;
            ncidWrapper.ShutdownFinished += CallMonitorManager.Instance.OnNcidShutdownFinished;

            // The COM modem wrapper is wired like the NCID wrapper: four lifecycle events and no
            // retry handler.
            var comWrapper = new COMModemCallWrapper { Active = false, MonitorControl = this };
            comWrapper.InitStarted += CallMonitorManager.Instance.OnComInitStarted;
            comWrapper.InitFinished += CallMonitorManager.Instance.OnComInitFinished;
            comWrapper.ShutdownStarted += CallMonitorManager.Instance.OnComShutdownStarted;
            comWrapper.ShutdownFinished += CallMonitorManager.Instance.OnComShutdownFinished;
            #endregion
        }

        /// <summary>
        /// Initializes TAPI manager component
        /// </summary>
        public static void InitTapiManager()
        {
            // Holding the lock ensures ShutdownTapiManager cannot null the field between the
            // assignment and the Initialize call.
            lock (m_LockObj)
            {
                m_TapiManagerInstance = new TapiManager("SmartCallMonitor");
                // A failed Initialize leaves the instance in place but marks it uninitialized, so
                // a later shutdown skips calling Shutdown on it.
                m_TapiManagerInitialized = m_TapiManagerInstance.Initialize();

                if (!m_TapiManagerInitialized)
                {
                    DebugHelper.WriteLine("InitTapiManager failed.");
                }
            }
        }

        /// <summary>
        /// Shutdowns TAPI manager component
        /// </summary>
        public static void ShutdownTapiManager()
        {
            lock (m_LockObj)
            {
                // Shutdown is called only on an initialized manager. The field is cleared in every
                // case, so TapiManagerInstance returns null until the next init.
                if (m_TapiManagerInstance != null)
                {
                    if (m_TapiManagerInitialized)
                    {
                        m_TapiManagerInstance.Shutdown();
                    }
                }
                m_TapiManagerInstance = null;
            }
        }

        /// <summary>
        /// Reinitializes TAPI manager component
        /// </summary>
        public void ReinitializeTapiManager()
        {
            // The old manager is shut down before a new one is created. Each step takes the lock
            // on its own.
            ShutdownTapiManager();
            InitTapiManager();
        }

        /// <summary>
        /// Adds a journal plugin to the monitor control's journal plugin list.
        /// </summary>
        /// <param name="pJournalPlugin">Journal plugin to register</param>
        public void AddJournalPlugin(ICallPluginJournal pJournalPlugin)
        {
            // List.Add accepts duplicates, so adding the same journal twice makes every write loop
            // call it twice.
            this.JournalPluginList.Add(pJournalPlugin);
        }

        /// <summary>
        /// Removes a journal plugin from the monitor control's journal plugin list.
        /// </summary>
        /// <param name="pJournalPlugin">Journal plugin to deregister</param>
        public void RemoveJournalPlugin(ICallPluginJournal pJournalPlugin)
        {
            // List.Remove removes only the first matching entry and does nothing if the plugin is
            // absent.
            this.JournalPluginList.Remove(pJournalPlugin);
        }

        /// <summary>
        /// Adds a number parser plugin to the monitor control's parser plugin list.
        /// </summary>
        /// <param name="pNumberParser">Number parser plugin to register</param>
        public void AddNumberParserPlugin(ICallPluginNumberParser pNumberParser)
        {
            this.NumberParserList.Add(pNumberParser);
        }

        /// <summary>
        /// Removes a number parser plugin from the monitor control's parser plugin list.
        /// </summary>
        /// <param name="pNumberParser">Number parser plugin to register</param>
        public void RemoveNumberParserPlugin(ICallPluginNumberParser pNumberParser)
        {
            this.NumberParserList.Remove(pNumberParser);
        }

        /// <summary>
        /// Adds a lookup plugin to the monitor control's lookup plugin list.
        /// </summary>
        /// <param name="pLookupPlugin">Lookup plugin to register</param>
        public void AddLookupPlugin(ICallPluginLookup pLookupPlugin)
        {
            this.LookupPluginList.Add(pLookupPlugin);
        }

        /// <summary>
        /// Removes a lookup plugin from the monitor control's lookup plugin list.
        /// </summary>
        /// <param name="pLookupPlugin">Lookup plugin to deregister</param>
        public void RemoveLookupPlugin(ICallPluginLookup pLookupPlugin)
        {
            this.LookupPluginList.Remove(pLookupPlugin);
        }

        /// <summary>
        /// Adds a call wrapper plugin to the monitor control's wrapper plugin list.
        /// </summary>
        /// <param name="pWrapperPlugin">Call wrapper plugin to register</param>
        public void AddWrapperPlugin(ICallPluginWrapper pWrapperPlugin)
        {
            // Which events are hooked depends on the concrete wrapper type. NCID adds PastCall and
            // its own state handler. TAPI adds CallStateChanged and CallInfoChanged. COM only gets
            // NewCall. Any other ICallPluginWrapper is added to the list with no handlers, so its
            // calls never reach this class.
            if (pWrapperPlugin is NCIDCallWrapper)
            {
                (pWrapperPlugin as NCIDCallWrapper).NewCall += RegisteredCallWrapper_OnIncomingCall;
                (pWrapperPlugin as NCIDCallWrapper).PastCall += CallMonitorControl_PastCallFound;
                (pWrapperPlugin as NCIDCallWrapper).CallStateChanged += OnNcidCallStateChanged;
            }
            else if (pWrapperPlugin is TAPICallWrapper)
            {
                // RegisteredCallWrapper_OnIncomingCall has two overloads. The compiler binds
                // whichever overload matches the NewCall delegate's signature for that wrapper
                // type.
                pWrapperPlugin.NewCall += RegisteredCallWrapper_OnIncomingCall;
                (pWrapperPlugin as TAPICallWrapper).CallStateChanged += OnCallStateChanged;
                (pWrapperPlugin as TAPICallWrapper).CallInfoChanged += OnTapiCallInfoChanged;
            }
            else if (pWrapperPlugin is COMModemCallWrapper)
            {
                pWrapperPlugin.NewCall += RegisteredCallWrapper_OnIncomingCall;
            }

            this.WrapperPluginList.Add(pWrapperPlugin);
        }

        /// <summary>
        /// Removes a call wrapper plugin from the monitor control's wrapper plugin list.
        /// </summary>
        /// <param name="pWrapperPlugin">Call wrapper plugin to deregister</param>
        public void RemoveWrapperPlugin(ICallPluginWrapper pWrapperPlugin)
        {
            // Mirrors AddWrapperPlugin type by type. Detaching a handler that was never attached
            // is a no-op in C#, so removing an unregistered wrapper is harmless.
            if (pWrapperPlugin is NCIDCallWrapper)
            {
                (pWrapperPlugin as NCIDCallWrapper).NewCall -= RegisteredCallWrapper_OnIncomingCall;
                (pWrapperPlugin as NCIDCallWrapper).PastCall -= CallMonitorControl_PastCallFound;
                (pWrapperPlugin as NCIDCallWrapper).CallStateChanged -= OnNcidCallStateChanged;
            }
            else if (pWrapperPlugin is TAPICallWrapper)
            {
                pWrapperPlugin.NewCall -= RegisteredCallWrapper_OnIncomingCall;
                (pWrapperPlugin as TAPICallWrapper).CallStateChanged -= OnCallStateChanged;
                (pWrapperPlugin as TAPICallWrapper).CallInfoChanged -= OnTapiCallInfoChanged;
            }
            else if (pWrapperPlugin is COMModemCallWrapper)
            {
                pWrapperPlugin.NewCall -= RegisteredCallWrapper_OnIncomingCall;
            }

            this.WrapperPluginList.Remove(pWrapperPlugin);
        }

        /// <summary>
        /// Registers a plugin to the monitor control.
        /// </summary>
        /// <param name="pPlugin">Plugin to register</param>
        /// <exception cref="ArgumentException">Throws ArgumentException if pPlugin type is invalid</exception>
        public void RegisterPlugin(ICallPlugin pPlugin)
        {
            // The checks run in a fixed order, so a plugin implementing several interfaces is
            // registered only under the first match: lookup, then parser, then journal, then
            // wrapper. A plugin matching none of them throws ArgumentException.
            if (pPlugin is ICallPluginLookup)
            {
                this.AddLookupPlugin((ICallPluginLookup) pPlugin);
                // Re-sorting after each add keeps m_LookupPluginList ordered by Priority.
                this.SortPlugins();
            }
            else if (pPlugin is ICallPluginNumberParser)
            {
                this.AddNumberParserPlugin((ICallPluginNumberParser) pPlugin);
                // The sort matters here because TryParseNumber walks m_NumberParserList in stored
                // order without sorting it.
                this.SortParsers();
            }
            else if (pPlugin is ICallPluginJournal)
            {
                // Journals and wrappers are appended without sorting and are handled in
                // registration order.
                this.AddJournalPlugin((ICallPluginJournal) pPlugin);
            }
            else if (pPlugin is ICallPluginWrapper)
            {
                this.AddWrapperPlugin((ICallPluginWrapper) pPlugin);
            }
            else
            {
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Deregisters a plugin from the monitor control.
        /// </summary>
        /// <param name="pPlugin">Plugin to deregister</param>
        /// <exception cref="ArgumentException">Throws ArgumentException if pPlugin type is invalid</exception>
        public void DeregisterPlugin(ICallPlugin pPlugin)
        {
            // No re-sort is needed on removal, because removing an entry keeps the remaining
            // order.
            if (pPlugin is ICallPluginLookup)
            {
                this.RemoveLookupPlugin((ICallPluginLookup) pPlugin);
            }
            else if (pPlugin is ICallPluginNumberParser)
            {
                this.RemoveNumberParserPlugin((ICallPluginNumberParser) pPlugin);
            }
            else if (pPlugin is ICallPluginJournal)
            {
                this.RemoveJournalPlugin((ICallPluginJournal) pPlugin);
            }
            else if (pPlugin is ICallPluginWrapper)
            {
                this.RemoveWrapperPlugin((ICallPluginWrapper) pPlugin);
            }
            else
            {
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Starts the monitoring service on all registered call wrapper plugins.
        /// </summary>
        public void StartCallMonitor()
        {
            // Only active wrappers are initialized. Each one has its own try/catch, so one failing
            // wrapper is logged and the rest still start.
            foreach (ICallPluginWrapper wrapperPlugin in this.WrapperPluginList)
            {
                if (wrapperPlugin.Active)
                {
                    try
                    {
                        wrapperPlugin.InitMonitorOnAllLines();
                    }
                    catch (Exception ex)
                    {
                        DebugHelper.WriteLine(ex);
                    }
                }
            }

            // Set after the wrapper loop whether or not any initialization succeeded.
            Active = true;

            foreach (ICallPluginJournal journalPlugin in m_JournalPluginList)
            {
                // A journal is restarted if it is active now or if StopCallMonitor stopped it,
                // even if it was deactivated since. The stopped list is cleared afterwards so the
                // next stop starts from empty.
                if (journalPlugin.Active || m_StoppedJournalList.Contains(journalPlugin))
                {
                    try
                    {
                        journalPlugin.StartJournal();
                    }
                    catch (Exception ex)
                    {
                        DebugHelper.WriteLine(ex.ToString());
                    }
                }
            }
            m_StoppedJournalList.Clear();
        }

        /// <summary>
        /// Stops the monitoring service on all registered call wrapper plugins.
        /// </summary>
        public void StopCallMonitor()
        {
            // Shutdown is requested from every registered wrapper, active or not. Start, by
            // contrast, only touches active ones.
            foreach (ICallPluginWrapper wrapperPlugin in this.WrapperPluginList)
            {
                wrapperPlugin.ShutdownMonitorOnAllLines();
            }

            foreach (ICallPluginJournal journalPlugin in m_JournalPluginList)
            {
                // Only active journals are stopped. Each one is remembered in m_StoppedJournalList
                // for the next StartCallMonitor.
                if (journalPlugin.Active)
                {
                    journalPlugin.StopJournal();
                    m_StoppedJournalList.Add(journalPlugin);
                }
            }

            Active = false;
        }

        /// <summary>
        /// Write a string via all registered plugins registered with WritingThroughMonitor.
        /// </summary>
        /// <param name="pText">Text to write to registered journal plugins</param>
        private void WriteToJournals(string pText)
        {
            foreach (ICallPluginJournal journalPlugin in m_JournalPluginList)
            {
                bool success = false;
                Exception lastException = null;

                // Only active journals receive the text. Inactive ones are passed over without
                // calling Write.
                if (journalPlugin.Active)
                {
                    try
                    {
                        journalPlugin.Write(pText);
                    }
                    catch (Exception ex)
                    {
                        if (Trace.Listeners.Count > 0)
                        {
                            lastException = ex;
                            DebugHelper.WriteLine(ex.ToString());
                            success = false;
                        }
                        else
                        {
                            throw;
                        }
                    }
                }

                if (!success)
                {
                    if (lastException != null)
                    {
                        throw lastException;
                    }
                }
            }
        }

        /// <summary>
        /// Write a call via all registered journal plugins.
        /// </summary>
        /// <param name="pCall">Call to write</param>
        public void WriteToJournals(Call pCall)
        {
            // Every active journal gets the call except the two missed-call types. Each write is
            // wrapped separately, so a journal that throws is logged and the rest still run.
            foreach (ICallPluginJournal journalPlugin in m_JournalPluginList)
            {
                try
                {
                    if (journalPlugin.Active && !(journalPlugin is OutlookTaskOnMissedCalls) &&
                        !(journalPlugin is SendMailOnMissedCallJournal))
                    {
                        journalPlugin.WriteCall(pCall);
                    }
                }
                catch (Exception ex)
                {
                    DebugHelper.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Write a call via all registered journal plugins.
        /// </summary>
        /// <param name="pCall">Call to write</param>
        public void WriteToMissedCallJournals(Call pCall)
        {
            // The counterpart of WriteToJournals(Call): only active missed-call journals receive
            // the call. The state-change handlers call this once, when a call first becomes
            // Missed.
            foreach (ICallPluginJournal journalPlugin in m_JournalPluginList)
            {
                try
                {
                    if (journalPlugin.Active)
                    {
                        if (journalPlugin is OutlookTaskOnMissedCalls ||
                            journalPlugin is SendMailOnMissedCallJournal)
                        {
                            journalPlugin.WriteCall(pCall);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugHelper.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// Write a call to all journal plugins before any lookup, but after call has an number to identify
        /// </summary>
        /// <param name="pCall">Call to write</param>
        public void WriteToJournalsBeforeLookup(Call pCall)
        {
            // Runs after parsing and before lookup, so journals see the number but not the
            // looked-up contact. The exclusion compares Name with a case-sensitive string
            // inequality.
            foreach (ICallPluginJournal journalPlugin in m_JournalPluginList)
            {
                try
                {
                    if (journalPlugin.Active)
                    {
                        if (journalPlugin.Name != "AddToContactBook")
                        {
                            journalPlugin.WriteCallBeforeLookup(pCall);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugHelper.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Runs registered number parser plugins on a call.
        /// </summary>
        /// <param name="pCall">Call to parse</param>
        private void TryParseNumber(Call pCall)
        {
            // The outer catch covers failures of the loop itself, such as the list being changed
            // while it is enumerated. Per-plugin exceptions are caught inside.
            try
            {
                // Parsers are tried in list order until one returns true. An inactive or throwing
                // parser counts as a failure, and the next one is tried. For example, with
                // priorities 1 and 2, if 1 returns false then 2 runs; if 1 returns true, 2 never
                // sees the call.
                foreach (ICallPluginNumberParser plugin in m_NumberParserList)
                {
                    bool success = false;
                    if (plugin.Active)
                    {
                        try
                        {
                            success = plugin.ParseNumber(pCall);
                        }
                        catch (Exception ex)
                        {
                            DebugHelper.WriteLine(ex);
                        }
                    }

                    if (success)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine(ex);
            }
        }

        /// <summary>
        /// Runs registered lookup plugins on a call.
        /// </summary>
        /// <param name="pCall">Call to lookup</param>
        public void LookupCall(Call pCall)
        {
            // The priority order is rebuilt on every call, and ties keep list order. The loop
            // stops at the first plugin that returns true. For example, if the priority-1 plugin
            // is active and returns true, no later plugin runs for that call.
            foreach (ICallPluginLookup plugin in LookupPluginList.OrderBy(p => p.Priority))
            {
                bool success = false;
                if (plugin.Active)
                {
                    try
                    {
                        success = plugin.ReverseLookup(pCall);
                    }
                    catch (Exception ex)
                    {
                        DebugHelper.WriteLine(ex);
                    }
                }

                if (success)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Tries to parse and lookup call. Saves the founded contact people.
        /// </summary>
        /// <param name="pCall">Call to lookup</param>
        public void RefreshContactDataWithLookup(Call pCall, bool pUseParser)
        {
            // Parsing is optional here because the number may already have been parsed. The
            // country result is not used in this method.
            if (pUseParser)
                TryParseNumber(pCall);
            CountryHelper.LookupCountry(pCall);

            // Unlike LookupCall, every active plugin runs whatever the previous result, so several
            // sources can add data to the same contact.
            foreach (ICallPluginLookup plugin in m_LookupPluginList.OrderBy(p => p.Priority))
            {
                //Do not remove!
                if (plugin is LookupStopLookup)
                {
                    // The stop plugin is skipped by type, so activating it has no effect on this
                    // refresh.
                    continue;
                }

                if (plugin.Active)
                {
                    try
                    {
                        plugin.ReverseLookup(pCall);
                    }
                    catch (Exception ex)
                    {
                        DebugHelper.WriteLine(ex);
                    }
                }
            }

            // At this point we probably have a contact person with at least one phone number and one of the client data providers might found some more information and assigns it to the contact person. Maybe the contact was found with full detailed informations. In all cases we insert the contact person into the (maybe non existing) contact database
            if (!m_DataRepository.AddContactSync(pCall.ContactModel))
            {
                // When AddContactSync returns false, the contact is updated instead, so a refresh
                // never ends without writing the contact.
                m_DataRepository.UpdateContact(pCall.ContactModel);
            }
        }

        /// <summary>
        /// Processes an incoming call.
        /// Runs number parser, lookup and journal plugins on the call.
        /// </summary>
        /// <param name="pCall">Call to add</param>
        public void QueueProcessCall(Call pCall)
        {
            // A call without a number is dropped before the repository is touched, so it never
            // becomes a current call and is never processed.
            if (pCall.CallInfo.CalledNumber.IsNullOrEmpty())
            {
                return;
            }

            // If the repository already holds this call, its stored instance is used. Every event
            // for the same call then shares one Processed flag. A call on a line named "TEST" is
            // processed but never added to the current calls.
            Call call = m_DataRepository.GetCurrentCall(pCall);
            if (call != null)
            {
                pCall = call;
            }
            else if (pCall.CallInfo.LineName != "TEST")
            {
                m_DataRepository.AddCurrentCall(pCall);
            }

            // The flag is set before ProcessCall runs, so a later QueueProcessCall for the same
            // stored call returns here rather than repeating the whole pipeline.
            if (pCall.Processed)
            {
                return;
            }
            pCall.Processed = true;

            ProcessCall(pCall);
        }

        /// <summary>
        /// Sorts the number parser plugin list.
        /// </summary>
        private void SortParsers()
        {
            // Subtracting priorities gives ascending order. With x.Priority 3 and y.Priority 1 the
            // result is 2, so x sorts after y. List.Sort is not stable, so equal priorities may
            // swap.
            m_NumberParserList.Sort(
                delegate(ICallPluginNumberParser x, ICallPluginNumberParser y) { return x.Priority - y.Priority; });
        }

        /// <summary>
        /// Sorts the lookup plugin list.
        /// </summary>
        private void SortPlugins()
        {
            // Same ascending comparison for lookups, including the possible reordering of ties.
            m_LookupPluginList.Sort(
                delegate(ICallPluginLookup x, ICallPluginLookup y) { return x.Priority - y.Priority; });
        }

        /// <summary>
        /// Processes a call with via all registered plugins.
        /// </summary>
        /// <param name="pCall">Call to process</param>
        private void ProcessCall(Call pCall)
        {
            // Prefix stripping applies only to calls whose MonitoredBy is "TAPI". With a prefix of
            // "9" and an incoming number "90301234", the number becomes "0301234". A number
            // without the prefix is left unchanged.
            if (!string.IsNullOrEmpty(pCall.CallInfo.MonitoredBy) && pCall.CallInfo.MonitoredBy.Equals("TAPI"))
            {
                //Filter remote call with local part in the number
                if (pCall.CallInfo.IsIncomingCall)
                {
                    // The incoming prefix is checked only for null. An empty prefix passes
                    // StartsWith, and Substring(0) leaves the number as it was.
                    if (CallMonitorManager.Instance.PhonePrefixToRemoveFromCaller != null)
                    {
                        if (
                            pCall.CallInfo.CalledNumber.StartsWith(
                                CallMonitorManager.Instance.PhonePrefixToRemoveFromCaller))
                        {
                            pCall.CallInfo.CalledNumber = pCall.CallInfo.CalledNumber.Substring(
                                CallMonitorManager.Instance.PhonePrefixToRemoveFromCaller.Length);
                        }
                    }
                }
                else if (pCall.CallInfo.IsOutgoingCall)
                {
                    // The outgoing prefix is skipped when null or empty. Other call directions are
                    // not stripped at all.
                    if (!CallMonitorManager.Instance.PhonePrefixToRemoveFromOutgoing.IsNullOrEmpty())
                    {
                        if (
                            pCall.CallInfo.CalledNumber.StartsWith(
                                CallMonitorManager.Instance.PhonePrefixToRemoveFromOutgoing))
                        {
                            pCall.CallInfo.CalledNumber = pCall.CallInfo.CalledNumber.Substring(
                                CallMonitorManager.Instance.PhonePrefixToRemoveFromOutgoing.Length);
                        }
                    }
                }
            }

            #region Prepare CallerId and Add it to contact person
            // Parsing comes first so the codes a parser writes into CallInfo are copied into the
            // new phone entry below.
            TryParseNumber(pCall);

            Phone phone = new Phone
                          {
                              Number = pCall.CallInfo.CalledNumber,
                              LocalNumber = pCall.CallInfo.LocalCode,
                              AreaCode = pCall.CallInfo.LocalAreaCode,
                              InternationalCode = pCall.CallInfo.InternationalPrefix
                          };

            pCall.ContactModel.AddPhoneNumber(phone);
            #endregion

            // Journals running here see the parsed number but none of the data the lookup plugins
            // add next.
            WriteToJournalsBeforeLookup(pCall);

            // A first-success lookup: the chain stops at the first plugin that returns true.
            LookupCall(pCall);

            #region Add Call location (based upon the incoming phone number - not based upon matching of a database - didn't exists therefor a location based upon phone numbers) data to contact
            // Country tagging runs only when LookupCountry returns true. It then overwrites the
            // Country of every address the lookups attached.
            if (CountryHelper.LookupCountry(pCall))
            {
                if (pCall.ContactModel.ContactData.Addresses.Count > 0)
                {
                    foreach (Address address in pCall.ContactModel.ContactData.Addresses)
                    {
                        address.Country = pCall.Country;
                    }
                }
            }
            #endregion

            // Written after lookup and country tagging so the journals receive the resolved
            // contact.
            WriteToJournals(pCall);

            // The beep plays before the mute timer starts, which is why that timer waits 2000 ms
            // when a beep was played.
            if (PlaySystemSoundOnCall)
            {
                SystemSounds.Beep.Play();
            }

            // The first tick is at 2000 ms after a beep or 0 ms otherwise, then every 3000 ms.
            // Each processed call replaces m_CheckSoundMuteTimer with a new timer.
            if (MuteSoundOnCall)
            {
                if (PlaySystemSoundOnCall)
                {
                    m_CheckSoundMuteTimer = new Timer(UpdateSound, null, 2000, 3000);
                }
                else
                {
                    m_CheckSoundMuteTimer = new Timer(UpdateSound, null, 0, 3000);
                }
            }

            // Save contact at contact database
            m_DataRepository.AddCall(pCall);
            // The return value is ignored here, unlike in RefreshContactDataWithLookup where a
            // false result leads to UpdateContact.
            m_DataRepository.AddContactSync(pCall.ContactModel);

            // A new external contact is created only when all of these hold: no reference exists
            // yet, the option is on, a folder path is set, and ContactAdapter judges the data
            // valid.
            if (pCall.ContactModel.OutlookContactReference == null && WriteNewContactsToOutlook)
            {
                if (!string.IsNullOrEmpty(OutlookContactFolderPath))
                {
                    if (new ContactAdapter(pCall.ContactModel).IsContactDataValid())
                    {
                        OutlookHelper.CreateAndAddOutlookContact(pCall, OutlookContactFolderPath, false);
                    }
                }
            }

            // The popup is shown after the call and contact are stored, so it displays the final
            // looked-up data.
            CallMonitorManager.Instance.ShowCallPopUp(pCall);

            // Raised last so listeners see the call after lookup, journaling and storage.
            if (OnUpdateCallInformation != null)
            {
                OnUpdateCallInformation(this, new CallChangedEventArgs(pCall));
            }
        }

        /// <summary>
        /// Called when sound device volume got changed
        /// </summary>
        /// <param name="pData">Data of device notification</param>
        private void OnAudioDeviceVolumeChanged(AudioVolumeNotificationData pData)
        {
            // While the monitor holds the mute, m_UpdateSound is false and notifications are
            // ignored, so the monitor's own mute is not mistaken for the user's choice.
            if (m_UpdateSound)
            {
                m_WasSoundMuted = pData.Muted;
            }
        }

        /// <summary>
        /// Updates sound settings every 3 seconds
        /// </summary>
        /// <param name="pObj">Meta info</param>
        private void UpdateSound(object pObj)
        {
            // The constructor sets SoundControlEnabled true only after m_SoundDevice was obtained.
            // This check is what keeps the code below from using an unset device.
            if (!CallMonitorManager.SoundControlEnabled)
            {
                return;
            }

            // With no current calls, the mute is released only if the device is muted. It is
            // unmuted only when the user had not muted it, and then the timer is disposed. If the
            // device is not muted, the timer keeps ticking.
            if (m_DataRepository.CurrentCalls.Count == 0)
            {
                //reset sound setting
                if (m_SoundDevice.AudioEndpointVolume.Mute)
                {
                    // Traced: the user is unmuted, a call mutes the device, and the call ends. The
                    // next tick sees Mute true and m_WasSoundMuted false, so it unmutes. Had the
                    // user muted beforehand, the device would stay muted.
                    if (!m_WasSoundMuted)
                    {
                        m_SoundDevice.AudioEndpointVolume.Mute = false;
                    }

                    // Resuming tracking here means later user mute changes are recorded again.
                    m_UpdateSound = true;

                    m_CheckSoundMuteTimer.Dispose();
                }
            }
            else
            {
                // On the first tick of a call, if the user had already muted, nothing changes and
                // tracking stays on. Otherwise tracking is switched off just before muting.
                if (m_UpdateSound)
                {
                    if (m_WasSoundMuted)
                    {
                        return;
                    }
                    m_UpdateSound = false;
                }
                // Later ticks set the mute again every 3000 ms, so a user unmuting during a call
                // is overridden at the next tick.
                m_SoundDevice.AudioEndpointVolume.Mute = true;
            }
        }

        #region Events / Handlers

        // Something has changed
        public event EventHandler<CallChangedEventArgs> OnUpdateCallInformation;

        // Call has missed
        public event EventHandler<CallMissedEventArgs> CallMissed;

        /// <summary>
        /// Called when a registered call wrapper records a new call.
        /// </summary>
        /// <param name="pSender">Plugin that generated the event</param>
        /// <param name="pCall">The incoming call</param>
        public void RegisteredCallWrapper_OnIncomingCall(object pSender, Call pCall)
        {
            // The overload taking a Call directly: all checks happen in QueueProcessCall.
            QueueProcessCall(pCall);
        }

        /// <summary>
        /// Called when a registered call wrapper records a new call.
        /// </summary>
        /// <param name="pSender">Plugin that generated the event</param>
        /// <param name="pE">EventArgs object</param>
        public void RegisteredCallWrapper_OnIncomingCall(object pSender, NewCallEventArgs pE)
        {
            // Calls without a number are ignored, the same rule QueueProcessCall applies.
            if (pE.Call.CallInfo.CalledNumber.IsNullOrEmpty())
            {
                return;
            }

            Call call = m_DataRepository.GetCurrentCall(pE.Call);
            if (call == null)
            {
                DebugHelper.WriteLine("Call " + pE.Call.CallInfo.CalledNumber + " on line " + pE.Call.CallInfo.LineName + " not found in repository. Adding Call to repository.");
                // StartTime is stamped only on calls the repository does not hold yet. A stored
                // call keeps its original start.
                pE.Call.CallInfo.StartTime = DateTime.Now;
                call = pE.Call;
            }

            // The check uses the stored call when there is one. A call processed earlier therefore
            // stops here even when the event carries a fresh object.
            if (call.Processed)
            {
                return;
            }

            DebugHelper.WriteLine("Call " + pE.Call.CallInfo.CalledNumber + " on line " + pE.Call.CallInfo.LineName + " is now being processed.");
            // The event's object is passed on, and QueueProcessCall looks it up again, so a stored
            // copy is still the one processed.
            QueueProcessCall(pE.Call);
        }

        /// <summary>
        /// Called when a registered call wrapper signals a call state change.
        /// </summary>
        /// <param name="pSender">Plugin that generated the event</param>
        /// <param name="pArgs">EventArgs object</param>
        public void OnCallStateChanged(object pSender, CallStateChangedEventArgs pArgs)
        {
            // For a known call, only its flags are refreshed at this point. The status transition
            // follows below.
            var call = m_DataRepository.GetCurrentCall(pArgs.Call);

            if (call != null)
            {
                call.Flags = new CallFlags(pArgs.Call.Flags);
            }
            else
            {
                // An unknown call reporting Finished or Missed is ignored. There is nothing stored
                // to close, and processing an ended call would add it as current.
                if (pArgs.Call.CallInfo.Status == CallStatus.Finished ||
                    pArgs.Call.CallInfo.Status == CallStatus.Missed)
                {
                    return;
                }

                call = pArgs.Call;

                if (call.CallInfo.CalledNumber.IsNullOrEmpty())
                {
                    return;
                }

                // A new call is processed before its status is handled. The code below then works
                // on the event's own object, which QueueProcessCall has normally just added as a
                // current call.
                QueueProcessCall(pArgs.Call);
            }

            // Once a call is Missed, later events leave its status alone. The missed-call journals
            // and CallMissed therefore fire at most once per stored call.
            if (call.CallInfo.Status != CallStatus.Missed)
            {
                if (pArgs.Call.CallInfo.Status == CallStatus.Missed)
                {
                    call.CallInfo.Status = CallStatus.Missed;
                    DebugHelper.WriteLine(call.CallInfo.CalledNumber + " on " + call.CallInfo.LineName +
                                          ": Missed");

                    WriteToMissedCallJournals(call);

                    if (CallMissed != null)
                    {
                        CallMissed(this, new CallMissedEventArgs(call));
                    }
                }

                var msgArray = new object[] { call.CallInfo.CalledNumber, " on ", call.CallInfo.LineName, " has new status: ", pArgs.Call.CallInfo.Status, " (old status: ", call.CallInfo.Status, ")" };
                DebugHelper.WriteLine(string.Concat(msgArray));
                // Any other status from the event is copied onto the stored call.
                call.CallInfo.Status = pArgs.Call.CallInfo.Status;
            }

            // Finished, Idle and Missed all end the call. It gets an EndTime and leaves the
            // current calls, and once none remain the next UpdateSound tick restores the speaker.
            if (call.CallInfo.Status == CallStatus.Finished || call.CallInfo.Status == CallStatus.Idle ||
                call.CallInfo.Status == CallStatus.Missed)
            {
                DebugHelper.WriteLine(call.CallInfo.CalledNumber + " on " + call.CallInfo.LineName +
                                      ": Finished");
                call.CallInfo.EndTime = DateTime.Now;
                m_DataRepository.RemoveCurrentCall(call);
            }

            if (OnUpdateCallInformation != null)
            {
                OnUpdateCallInformation(this, new CallChangedEventArgs(call));
            }
        }

        /// <summary>
        /// Called when the call state changes for a remote call by the NCIDCallWrapper plugin
        /// </summary>
        /// <param name="pSender">Sender of the event</param>
        /// <param name="pArgs">Call state changed event args</param>
        private void OnNcidCallStateChanged(object pSender, CallStateChangedEventArgs pArgs)
        {
            // NCID events for calls not in the current list are logged and dropped. Unlike the
            // TAPI handler, this one never starts processing a call.
            DebugHelper.WriteLine("OnNcidCallStateChanged: NCID call with number " + pArgs.Call.CallInfo.CalledNumber + " changed its state.");
            var foundCall = m_DataRepository.GetCurrentCall(pArgs.Call);

            // can't find the call - weird
            if (foundCall == null)
            {
                DebugHelper.WriteLine("OnNcidCallStateChanged: Call was not found in current calls.");
                return;
            }

            // change of status, either to missed or to finished
            if (foundCall.CallInfo.Status != CallStatus.Missed)
            {
                // For NCID, a call that goes straight from Ringing to Finished is taken as missed.
                // It is recorded as Missed rather than Finished, then sent to the missed-call
                // journals and the CallMissed event.
                if (foundCall.CallInfo.Status == CallStatus.Ringing &&
                    pArgs.Call.CallInfo.Status == CallStatus.Finished)
                {
                    foundCall.CallInfo.Status = CallStatus.Missed;
                    DebugHelper.WriteLine("OnNcidCallStateChanged: " + foundCall.CallInfo.CalledNumber + ": Call missed.");

                    // journals
                    WriteToMissedCallJournals(foundCall);

                    // missed call processing
                    if (CallMissed != null)
                    {
                        CallMissed(this, new CallMissedEventArgs(foundCall));
                    }
                }
                else
                {
                    var msgArray = new object[] { "OnNcidCallStateChanged: ", foundCall.CallInfo.CalledNumber, " has new status: ", pArgs.Call.CallInfo.Status, " (old status: ", foundCall.CallInfo.Status, ")" };
                    DebugHelper.WriteLine(string.Concat(msgArray));
                    // Every other transition copies the reported status. Idle is not treated as an
                    // end state here.
                    foundCall.CallInfo.Status = pArgs.Call.CallInfo.Status;
                }
            }

            // remove a finished record
            if (foundCall.CallInfo.Status == CallStatus.Finished || foundCall.CallInfo.Status == CallStatus.Missed)
            {
                DebugHelper.WriteLine("OnNcidCallStateChanged: " + foundCall.CallInfo.CalledNumber + ": Finished");
                foundCall.CallInfo.EndTime = DateTime.Now;

                // don't need this any more - call has completed
                m_DataRepository.RemoveCurrentCall(foundCall);
            }

            // flag a change and update GUI
            if (OnUpdateCallInformation != null)
            {
                OnUpdateCallInformation(this, new CallChangedEventArgs(foundCall));
            }
        }

        /// <summary>
        /// Called when a registered call information updates
        /// </summary>
        /// <param name="pSender">Plugin that generated the event</param>
        /// <param name="pArgs">EventArgs object</param>
        public void OnTapiCallInfoChanged(object pSender, CallInfoChangedEventArgs pArgs)
        {
            // Matches on Id plus CallingLinePermanentId. ToList searches a copy, so the search
            // itself is not disturbed if the collection changes.
            var call = m_DataRepository.CurrentCalls.ToList().Find(delegate(Call c)
            {
                return c.CallInfo.Id == pArgs.Call.CallInfo.Id &&
                       c.CallInfo.CallingLinePermanentId == pArgs.Call.CallInfo.CallingLinePermanentId;
            });

            if (call != null)
            {
                call.Flags = new CallFlags(pArgs.Call.Flags);

                // Check CalledNumber and set new CalledId
                if (call.CallInfo.CalledNumber.IsNullOrEmpty())
                {
                    DebugHelper.WriteLine("CalledId changed - Setting new CalledNumber for pCall");
                    call.CallInfo.CalledNumber = pArgs.Call.CallInfo.CalledNumber;

                    //Update CallerID and Phonenumbers in contact
                    call.ContactModel.AddPhoneNumber(pArgs.Call.CallInfo.CalledNumber);
                }
            }

            // Without a redirect, the update ends here. Otherwise the current call matching the
            // redirected call's number and line id is marked Finished and removed, with the new
            // call's flags, and listeners are notified. The event's call is then sent through
            // QueueProcessCall.
            if (pArgs.RedirectedCall == null)
            {
                return;
            }

            //Find old call with same linepermanentid and deregister it
            call = m_DataRepository.CurrentCalls.ToList().Find(delegate(Call c2)
            {
                return c2.CallInfo.CalledNumber == pArgs.RedirectedCall.CallInfo.CalledNumber &&
                       c2.CallInfo.CallingLinePermanentId == pArgs.RedirectedCall.CallInfo.CallingLinePermanentId;
            });

            if (call != null)
            {
                //Update Call in GUI
                call.CallInfo.EndTime = DateTime.Now;
                call.Flags = new CallFlags(pArgs.Call.Flags);

                call.CallInfo.Status = CallStatus.Finished;
                m_DataRepository.RemoveCurrentCall(call);

                if (OnUpdateCallInformation != null)
                {
                    OnUpdateCallInformation(this, new CallChangedEventArgs(call));
                }
            }

            //Process call again
            QueueProcessCall(pArgs.Call);
        }

        /// <summary>
        /// Called when a registered past call was found by the call wrapper plugin
        /// </summary>
        /// <param name="pSender">Plugin that generated the event</param>
        /// <param name="pEvent">EventArgs object</param>
        private void CallMonitorControl_PastCallFound(object pSender, NewCallEventArgs pEvent)
        {
            // Past calls go through the same path as new ones, so the repository check decides
            // whether they are processed.
            QueueProcessCall(pEvent.Call);
        }

        /// <summary>
        /// Goes thru all regiestered call information handler and returns a call information as it knows it
        /// </summary>
        /// <param name="pCall">Call</param>
        /// <returns>Call after CallInformationHandler processing</returns>
        public Call GetCallInformationHandler(Call pCall)
        {
            try
            {
                // Each active handler receives a fresh CallAdapter around pCall, and whatever
                // CanHandleInformation returns is discarded. The method always returns the same
                // pCall instance it was given.
                foreach (ICallerInformationHandler handler in CallerInformationHandlerList)
                {
                    if (!handler.Active)
                    {
                        continue;
                    }

                    handler.CanHandleInformation(new CallAdapter(pCall));
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                // Only IndexOutOfRangeException is logged, and it is still rethrown. Any other
                // exception propagates without being logged here.
                DebugHelper.WriteLine("getCallInformationHandler: ");
                DebugHelper.WriteLine(ex);
                throw;
            }
            return pCall;
        }

        #endregion
    }
}
