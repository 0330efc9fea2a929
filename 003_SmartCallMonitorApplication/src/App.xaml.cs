/*
 * Runs the WPF application's startup and shutdown for the call monitor. OnStartup takes two named
 * mutexes, and if another instance already holds them it forwards the command line to that
 * instance and exits; otherwise it sets up the Jam framework, tray icon, culture, settings,
 * optional splash screen and backups, imports old journal and contact files on first run, and then
 * wires MonitorControl, CallMonitorManager and the view models together through events before it
 * starts monitoring and creates the main window. The static mutexes and m_CreatedNew are set in
 * OnStartup and read by CheckApplicationMutex and OnExit. OnExit releases the mutexes, stops
 * monitoring, shuts down the TAPI manager and kills the process.
 */
using DevExpress.Xpf.Core;
using Jam;
using Jam.ErrorReporting;
using Jam.ExtensionMethods;
using Jam.IO;
using Jam.Reflection;
using Jam.TemplateEngine;
using Jam.UI.Presentation;
using Jam.UI.ErrorReporting;
using System;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Windows;
using System.Threading;
using System.Reflection;
using System.Globalization;
using System.Diagnostics;
using SmartCallMonitorApplication.Core;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.Core.Settings;
using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.Core.Helper;
using SmartCallMonitorApplication.Properties;
using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.Application;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.GUI.MainWindow;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.Core.ApplicationEventArgs;
using MainWnd = SmartCallMonitorApplication.GUI.MainWindow;

namespace SmartCallMonitorApplication
{
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// The main window view model.
        /// </summary>
        private MainWindowViewModel m_AppDataMainWindowViewModel;
        /// <summary>
        /// The settings dialog view model.
        /// </summary>
        private SettingsDialogViewModel m_SettingsDialogViewModel;
        /// <summary>
        /// The application setting repository.
        /// </summary>
        private SettingPlugInRepository m_SettingPlugInRepository;

        /// <summary>
        /// The SplashScreen object.
        /// </summary>
        private GUI.SplashScreen m_SplashScreen;

        /// <summary>
        /// Returns if application process was already crated or not.
        /// </summary>
        private static Boolean m_CreatedNew;

        /// <summary>
        /// Processwide mutex.
        /// </summary>
        private static Mutex m_GlobalMutex;
        /// <summary>
        /// Sessionwide mutex.
        /// </summary>
        private static Mutex m_LocalMutex;

        /// <summary>
        /// The current culture of the application.
        /// </summary>
        private static CultureInfo m_CurrentCulture;
        /// <summary>
        /// Gets the CurrentCulture property.
        /// </summary>
        public static CultureInfo CurrentCulture
        {
            // The culture is computed once and cached: it is de-DE when a "de" subfolder exists
            // beside the executing assembly and en-US otherwise, so shipping the German resource
            // folder is what switches the UI to German.
            get
            {
                if (m_CurrentCulture == null)
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();

                    // The parent DirectoryInfo is turned into a string by concatenation, and
                    // "\\de" is appended with a fixed backslash separator.
                    DirectoryInfo directory = new DirectoryInfo(Directory.GetParent(assembly.Location) + "\\de");
                    if (directory.Exists)
                        m_CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
                    else
                        m_CurrentCulture = CultureInfo.GetCultureInfo("en-US");
                }

                return m_CurrentCulture;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="App"/> class.
        /// </summary>
        public App()
        {
            // Multicore JIT profiling records which methods are compiled during startup into
            // "Startup.Profile" under the product's application-data folder, so that later starts
            // can compile them in the background.
            ProfileOptimization.SetProfileRoot(@Paths.GetProductPath(Environment.SpecialFolder.ApplicationData));
            ProfileOptimization.StartProfile("Startup.Profile");
        }

        /// <summary>
        /// Sets the culture information, create mutex exclusive application, 
        /// and setup trayicon.
        /// </summary>
        /// <param name="pE"><c>StartupEventArgs</c> event object.</param>
        protected override void OnStartup(StartupEventArgs pE)
        {
            ApplicationSettingsPlugInSettingModel settingPlugInAppCommon;

            ThemeManager.ApplicationThemeName = "Office2013";

            base.OnStartup(pE);
            // Both mutexes are requested with initial ownership, but the second constructor
            // overwrites m_CreatedNew, so only whether the session-local mutex was newly created
            // decides the single-instance check.
            m_GlobalMutex = new Mutex(true, "Global\\SmartCallMonitor", out m_CreatedNew);
            m_LocalMutex = new Mutex(true, "SmartCallMonitor", out m_CreatedNew);
            // This must follow the mutex creation, because it reads m_CreatedNew and may end the
            // process here.
            this.CheckApplicationMutex(pE.Args);

            JamUtilsCore.CoreObject.ProductType = ProductType.Free;

            // Register Version and Edition
            CallMonitorManager.ProductVersionString = "Free";

            // Error reporting and exception handlers are registered here, before the rest of
            // startup runs.
            InitializeJamComponents();

            // Initialize the windows helper
            WindowHelper.Instance.InitTrayIcon();

            // Setup culture information
            System.Threading.Thread.CurrentThread.CurrentCulture = App.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = App.CurrentCulture;

            m_SettingPlugInRepository = new SettingPlugInRepository();
            settingPlugInAppCommon = m_SettingPlugInRepository.GetSettingModel<ApplicationSettingsPlugInSettingModel>("");
            // A splash screen is shown only when the stored setting asks for it; it is closed once
            // the main window has been created.
            if (settingPlugInAppCommon.Main_ShowSplashScreenOnStartup == true)
            {
                this.m_SplashScreen = new GUI.SplashScreen();
                this.m_SplashScreen.Show();
            }

            DebugHelper.WriteLine("Create backup.");
            // The backup limit is set before CreateBackup runs, so this backup is made under the
            // cap of 5.
            BackupManager.MaxNumberOfBackups = 5;
            BackupManager.CreateBackup();

            // A direct cast is used, so a resource of another type throws here instead of yielding
            // null.
            this.m_AppDataMainWindowViewModel = (MainWindowViewModel)this.FindResource("MainWindowViewModel");
            this.m_SettingsDialogViewModel = (SettingsDialogViewModel)this.FindResource("SettingsDialogViewModel");

            // The import runs before MonitorControl is created, so the imported calls and contacts
            // are already in the repository it receives.
            if (Settings.Default.SCM_FirstRun)
            {
                DebugHelper.WriteLine("Convert old journal and contacts.");
                ConvertOldJournalAndContacts(CallMonitorManager.Instance.DataRepository);
            }

            CallMonitorManager.Instance.SettingPlugInRepository = this.m_SettingPlugInRepository;
            // MonitorControl is built over the same DataRepository that the manager and the main
            // window view model use.
            CallMonitorManager.Instance.MonitorControl = new MonitorControl(CallMonitorManager.Instance.DataRepository);
            this.m_AppDataMainWindowViewModel.DataRepository = CallMonitorManager.Instance.DataRepository;

            // Handlers run in the order they were added, so the repository records a call update
            // before the phone sidebar reacts to it.
            CallMonitorManager.Instance.MonitorControl.OnUpdateCallInformation += CallMonitorManager.Instance.DataRepository.OnCallInformationUpdated;
            CallMonitorManager.Instance.MonitorControl.OnUpdateCallInformation += this.m_AppDataMainWindowViewModel.PhoneSideBarViewModel.OnCallUpdated;
            CallMonitorManager.Instance.MonitorControl.CallMissed += CallMonitorManager.Instance.OnCallMissed;
            this.m_SettingsDialogViewModel.SettingPlugInRepository = this.m_SettingPlugInRepository;

            // All handlers are attached before StartCallMonitor so that events raised as soon as
            // monitoring starts reach the view models.
            this.AttachToMainWindowViewModelEvents();
            this.AttachToMonitorControlEvents();
            DebugHelper.WriteLine("Events attached.");
            CallMonitorManager.Instance.MonitorControl.StartCallMonitor();
            DebugHelper.WriteLine("MonitorControl started.");

            // The handler is subscribed first and the event is raised right after, so the main
            // window view model receives the current settings once at startup.
            this.m_SettingsDialogViewModel.SettingsChangeEvent += this.m_AppDataMainWindowViewModel.OnSettingsChangedEvent;
            this.m_SettingsDialogViewModel.ExecuteThrowOnSettingsChangeEventCommand();

            // Initialize help provider language.
            HelpProvider.Initialize();
            // The culture-specific help file is used only when HelpProvider.Initialize left no
            // path set; any culture other than German gets the English file.
            if (HelpProvider.HelpFilePath.IsNullOrEmpty())
            {
                if (App.CurrentCulture == CultureInfo.GetCultureInfo("de-DE"))
                    HelpProvider.HelpFilePath = Path.Combine(SettingsHelper.ExecutablePath, @"Help\de\SmartCallMonitor.chm");
                else
                    HelpProvider.HelpFilePath = Path.Combine(SettingsHelper.ExecutablePath, @"Help\en\SmartCallMonitor.chm");
            }
            DebugHelper.WriteLine("Help Provider initialized.");

            // Initialize CountryHelper
            CountryHelper.Init();

            // Clearing MainWindow lets WPF assign the next window created on this thread, the new
            // MainWindowView, as the main window; the instance is not kept in any other variable.
            this.MainWindow = null;
            new MainWnd.MainWindowView();
            DebugHelper.WriteLine("MainWindow created.");
            if (this.m_SplashScreen != null)
                this.m_SplashScreen.Close();
            // When the application is set to run in the system tray, the main window stays hidden
            // and only the tray icon remains.
            if (!settingPlugInAppCommon.Main_RunInSystemTray)
                this.m_AppDataMainWindowViewModel.MainWindowVisible = true;

            // Unused pictures are removed at startup and again in OnExit.
            PictureManager.DeleteUnusedPictures();
        }

        /// <summary>
        /// Checks application mutex and sends args to existing window instance.
        /// </summary>
        /// <param name="pArgs">Application arguments.</param>
        private void CheckApplicationMutex(String[] pArgs)
        {
            // In the designer, the single-instance check is skipped so that the process is not
            // ended.
            if (Jam.UI.Extensions.IsInDesignMode(null))
                return;

            // m_CreatedNew is false when the named mutex already existed, which means another
            // instance is running.
            if (!m_CreatedNew)
            {
                // The references are cleared so that the null checks in OnExit skip releasing
                // mutexes that this process did not create.
                m_GlobalMutex = null;
                m_LocalMutex = null;

                // The arguments are joined with a trailing space each: ["a", "b"] becomes "a b ",
                // and an empty array gives an empty string.
                String args = string.Empty;
                foreach (var pArg in pArgs)
                {
                    args += pArg + " ";
                }

                // The running instance receives the arguments and is brought to the front, and
                // this process then exits with code 0.
                WindowHelper.Instance.SendCmdLineArgs(args);

                WindowHelper.Instance.SetForeground();
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Register the events for main window view model
        /// to call manager and phonesidebar commands.
        /// </summary>
        private void AttachToMainWindowViewModelEvents()
        {
            // These subscriptions carry user actions from the main window, the phone sidebar and
            // the redirect dialog into CallMonitorManager.
            this.m_AppDataMainWindowViewModel.CallMonitorManagerSettingsChangedEvent += CallMonitorManager.Instance.OnSettingsChanged;
            this.m_AppDataMainWindowViewModel.PhoneSideBarViewModel.HoldCallEvent += CallMonitorManager.Instance.OnHoldCall;
            this.m_AppDataMainWindowViewModel.PhoneSideBarViewModel.UnholdCallEvent += CallMonitorManager.Instance.OnUnholdCall;
            this.m_AppDataMainWindowViewModel.PhoneSideBarViewModel.AnswerCallEvent += CallMonitorManager.Instance.OnAnswerCall;
            this.m_AppDataMainWindowViewModel.CallSwitchboardViewModel.RedirectCallDialogVm.RedirectCallEvent += CallMonitorManager.Instance.OnRedirectCall;
            this.m_AppDataMainWindowViewModel.CallSwitchboardViewModel.RedirectCallDialogVm.TransferCallEvent += CallMonitorManager.Instance.OnTransferCall;
        }

        /// <summary>
        /// Register the events for monitor control
        /// to update the main window and phonesidebar view model properties.
        /// </summary>
        private void AttachToMonitorControlEvents()
        {
            // These subscriptions run the other way, letting manager state changes and call
            // results update the line list and the phone sidebar.
            CallMonitorManager.Instance.PropertyChanged += this.m_AppDataMainWindowViewModel.CallSwitchboardViewModel.LineListViewModel.OnStandardOutgoingLineSet;
            CallMonitorManager.Instance.CallAnswered += this.m_AppDataMainWindowViewModel.PhoneSideBarViewModel.OnCurrentCallChanged;
            CallMonitorManager.Instance.CallHolded += this.m_AppDataMainWindowViewModel.PhoneSideBarViewModel.OnCurrentCallChanged;
            CallMonitorManager.Instance.CallUnholded += this.m_AppDataMainWindowViewModel.PhoneSideBarViewModel.OnCurrentCallChanged;
            CallMonitorManager.Instance.MakeCallFailed += this.m_AppDataMainWindowViewModel.PhoneSideBarViewModel.OnMakingCallFailed;
        }

        /// <summary>
        /// Initialize Jam components.
        /// </summary>
        private void InitializeJamComponents()
        {
            // The product identity has to be set on the core object before JamUtilsCore.Initialize
            // and before error reporting reads it.
            JamUtilsCore.CoreObject.Version = ProductInfo.Version;

            JamUtilsCore.CoreObject.Edition = ProductInfo.Edition;
            JamUtilsCore.CoreObject.ProductVarName = ProductInfo.ProductVarName;
            JamUtilsCore.CoreObject.Product = ProductInfo.ProductName;
            JamUtilsCore.CoreObject.ArticleNumber = ProductInfo.ArticleNumber;
            JamUtilsCore.Initialize();
            ReflectionUtils.UserSettings = Settings.Default;
            ReflectionUtils.Settings = Settings.Default;
            // The factory lambda creates a new ErrorReportWindow each time it is called.
            ErrorReport.InitErrorReporting(JamUtilsCore.CoreObject,
                                            () => { return new ErrorReportWindow(); });
            ErrorReport.RegisterExceptionHandlers(JamUtilsCore.CoreObject.ProductMailAddress);

            // Registering the adapter types makes CallAdapter and ContactAdapter available to the
            // template engine.
            TemplateEngineProcessor.Default.AddType(typeof(CallAdapter));
            TemplateEngineProcessor.Default.AddType(typeof(ContactAdapter));
        }

        /// <summary>
        /// Convert journal and contacts from previous versions. 
        /// </summary>
        /// <param name="pRepo"><c>DataRepository</c> object.</param>
        private void ConvertOldJournalAndContacts(DataRepository pRepo)
        {
            // Only files directly in the settings folder are searched; subfolders are not.
            var files = Directory.GetFiles(SettingsHelper.SettingsPath);
            if (files.Length > 0)
            {
                var filesList = files.ToList<String>();
                // Find returns the first path with a matching suffix, or null. The ordinal-case
                // match means that "Contacts.xml" would not be found.
                var contactFile = filesList.Find((String filePath) => { return filePath.EndsWith("\\contacts.xml"); });
                if (contactFile != null)
                {
                    this.ConvertOldContactsFile(contactFile, pRepo);
                }

                var journalFile = filesList.Find((String filePath) => { return filePath.EndsWith("\\journal.xml"); });
                if (journalFile != null)
                {
                    this.ConvertOldJournalFile(journalFile, pRepo);
                }
            }
        }

        /// <summary>
        /// Converts the old contact file for previous versions to new.
        /// </summary>
        /// <param name="pFilePath">The file path of the old contact file.</param>
        /// <param name="pRepo">The <c>DataRepository</c> instance.</param>
        private void ConvertOldContactsFile(String pFilePath, DataRepository pRepo)
        {
            var contacts = SettingsConverter.ConvertOldContacts(pFilePath);
            pRepo.Contacts.AddRange(contacts);
            // Deleting the old file keeps a later first-run pass from importing the same contacts
            // again.
            File.Delete(pFilePath);
            pRepo.SaveContactsPersistent();
        }

        /// <summary>
        /// Converts the old journal file for previous versions to new.
        /// </summary>
        /// <param name="pFilePath">The file path of the old journal file.</param>
        /// <param name="pRepo">The <c>DataRepository</c> instance.</param>
        private void ConvertOldJournalFile(String pFilePath, DataRepository pRepo)
        {
            var calls = SettingsConverter.ConvertOldCalls(pFilePath);
            pRepo.Calls.AddRange(calls);
            // Deleting the old journal keeps its calls from being imported a second time.
            File.Delete(pFilePath);
            pRepo.SaveCallsPersistent();
        }

        /// <summary>
        /// Saves settings and remove icon in the notification area of the taskbar.
        /// </summary>
        /// <param name="pE"><c>ExitEventArgs</c> object.</param>
        protected override void OnExit(ExitEventArgs pE)
        {
            DebugHelper.WriteLine("App - OnExit");
            // The contact and journal grids are unloaded first, while the view model is still in
            // use.
            this.m_AppDataMainWindowViewModel.ContactListViewModel.UnloadGrid();
            this.m_AppDataMainWindowViewModel.JournalListViewModel.UnloadGrid();

            // The mutexes are null when this process was started as a second instance.
            if (m_GlobalMutex != null)
            {
                m_GlobalMutex.ReleaseMutex();
                m_GlobalMutex.Close();
            }
            if (m_LocalMutex != null)
            {
                m_LocalMutex.ReleaseMutex();
                m_LocalMutex.Close();
            }

            // base.OnExit raises the Application.Exit event before monitoring and the tray window
            // are shut down.
            base.OnExit(pE);

            CallMonitorManager.Instance.StopMonitoringCommand.Execute(false);
            WindowHelper.Instance.Dispose();
            WindowHelper.Instance.Close();

            // The TAPI manager is shut down only after monitoring has been stopped through the
            // manager's command.
            MonitorControl.ShutdownTapiManager();
            PictureManager.DeleteUnusedPictures();

            // Killing the process ends it at once, so no thread that is still running can keep it
            // alive after cleanup.
            Process.GetCurrentProcess().Kill();
        }
    }
}
