/*
 * Holds shared static test fixtures: a call manager wired to a settings repository, plus a default
 * call and a matching contact. InitAutomatedTests builds them once, guarded by m_Initialized, and
 * InitInteractiveTests probes Outlook first, then delegates to it. DataRepo forwards to
 * CallManager, so it works only after initialization.
 */
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.CallMonitorPlugInSetting;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.Core.Settings;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;
using Jam.TemplateEngine;
using SmartCallMonitorApplication.Adapter;
namespace SmartCallMonitorApplication.UnitTesting
{
	public class TestUtils
	{
		/// <summary>
		/// Reading or writing this before initialization dereferences a null CallManager and
		/// throws.
		/// </summary>
		public static DataRepository DataRepo {
			get {
				 return CallManager.DataRepository; 
				}
			set{
				CallManager.DataRepository = value; 
				}
		}

		public static CallMonitorManager CallManager;
		public static SettingPlugInRepository SettingsRepo;
		public static bool IsOutlookAvailable;
		// TestData
		public static Call s_DefaultTestCall;
		public static Contact s_DefaultTestContact;

		private static bool m_Initialized;

		/// <summary>
		/// Outlook is probed only while uninitialized; calling this after InitAutomatedTests leaves
		/// IsOutlookAvailable false.
		/// </summary>
		public static void InitInteractiveTests()
		{
			// check outlook availability
			if (m_Initialized == false)
			{
				OutlookHelper.Init(true, new OutlookItemReference()); ;
				IsOutlookAvailable = OutlookHelper.IsAvailable;

				InitAutomatedTests();
			}
		}

		public static void InitAutomatedTests()
		{
			if (m_Initialized)
			{
				return;
			}
			// init localarea
			LocalAreaHelper.Init();
			// adapter
			TemplateEngineProcessor.Default.AddType(typeof(CallAdapter));
			TemplateEngineProcessor.Default.AddType(typeof(ContactAdapter));
			CallManager = new CallMonitorManager();
			SettingsRepo = new SettingPlugInRepository();
			CallManager.SettingPlugInRepository = SettingsRepo;

			//init  default call
			s_DefaultTestCall = new Call();
			// '06515550100' splits into a leading 0, area code 651 and local number 5550100;
			// RegionCodeAndLocalNumber drops the leading 0.
			s_DefaultTestCall.CallInfo.CalledNumber = "06515550100";
			s_DefaultTestCall.CallInfo.LocalCode = "5550100";
			s_DefaultTestCall.CallInfo.LocalAreaCode = "651";
			s_DefaultTestCall.CallInfo.RegionCodeAndLocalNumber = "6515550100";
			s_DefaultTestCall.CallInfo.InternationalPrefix = "49";
			s_DefaultTestContact = new Contact();
			s_DefaultTestContact.CompanyName = "Sample Company";
			// The contact lists the call's called number, and the call points back to the contact.
			s_DefaultTestContact.ContactData.PhoneNumbers.Add(new PhoneNumber() { Number = s_DefaultTestCall.CallInfo.CalledNumber });
			s_DefaultTestCall.ContactModel = s_DefaultTestContact;

			// Set last, so an exception above leaves the flag false and the next call retries from
			// the start.
			m_Initialized = true;
		}
	}
}
