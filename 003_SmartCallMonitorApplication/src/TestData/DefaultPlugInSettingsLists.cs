/*
 * Builds the factory-default plug-in configuration as five lists of preconfigured setting models:
 * general, journal, action, lookup and missed calls. The constructor fills each list with object
 * and collection initializers. It then calls InitVersion, which appends a database lookup entry
 * and an external application action only when VersionManager reports those features as available.
 * Many string settings are templates built from [$Name$] tokens such as [$CallStartTime$] or
 * [$CalledNumber$]. The online lookup URLs use a separate $CALLER_NUMBER$ token instead. The class
 * holds its state only in public fields and is marked serializable.
 */
using SmartCallMonitorApplication.CallMonitorPlugInSetting;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using System.IO;
using System;
using Jam.TemplateEngine;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.Application;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.NCID;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.TAPI;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.COM;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.PopUpAndSound;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.TextFile;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.OutlookJournal;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookContactExport;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.WebSearch;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookJournalAction;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookMailAction;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookTaskAction;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Database;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.GoogleContacts;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Online;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.NoLookUp;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.OutlookContacts;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.OutlookTask;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.SendMail;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.TestData;
using Jam;
using SmartCallMonitorApplication.Tools;
namespace SmartCallMonitorApplication.TestData
{
	/// <summary>
	/// The attribute lets runtime serialization formatters process instances; the five list fields
	/// are the only state.
	/// </summary>
	[Serializable()]
	public class DefaultPlugInSettingsLists
	{
		/// <summary>
		/// Each category list holds the setting models for one plug-in group; the constructor
		/// assigns each field once.
		/// </summary>
		public GeneralPlugInSettingList General;
		public JournalPlugInSettingList Journal;
		public ActionPlugInSettingList Action;
		public LookupPlugInSettingList LookUp;
		/// <summary>
		/// Settings for the missed-call handlers: an Outlook task and a mail.
		/// </summary>
		public MissedCallsPlugInSettingList MissedCalles;
		/// <summary>
		/// Adds edition-dependent entries. The two VersionManager checks are independent, so none,
		/// one or both entries are appended. It writes into LookUp and Action, so both lists must
		/// already exist.
		/// </summary>
		void InitVersion()
		{
			if (VersionManager.IsDatabaseLookupPluginAvailable)
			{
				// The query strips '/', '-', ')' and '(' from the stored Phone column before
				// comparing it with LIKE against the called-number template. For example, a stored
				// '0651/555-0100' becomes '06515550100' and matches a call whose [$CalledNumber$]
				// is '06515550100'. This entry is activated and lands at the end of the lookup
				// list, after the online entries.
				LookUp.Add(new DatabasePlugInSettingModel
				{
					Plugin_Database_ConnectionString = @"Provider=SQLOLEDB.1;Password=PASSWORD_PLACEHOLDER;Persist Security Info=True;User ID=SCM_User;Initial Catalog=Kunden;Data Source=DBServer",
					Plugin_Database_SqlQuery = @"SELECT dbo.v_Clients.Id, dbo.v_Clients.Company, dbo.v_Clients.FirstName, dbo.v_Clients.LastName, dbo.v_Clients.Address1, dbo.v_Clients.RegionCode, dbo.v_Clients.CityName, dbo.v_Clients.IsoCode, dbo.v_Clients.Phone, dbo.v_Clients.Email FROM v_Clients WHERE rtrim(Replace(Replace(Replace(Replace(Phone, '/', ''), '-', ''), ')', ''), '(', '')) like '[$CalledNumber$]'",
					IsPlugInSettingActivated = true
				});
			}
					
			if(VersionManager.IsExternalApplicationAvailable)
			{
				// The condition and the parameter carry the same [$CustomerId$] token, so the
				// '/search' argument passed to the program comes from the same value the condition
				// is built from.
				Action.Add(new SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.ExternalApplication.ExternalApplicationSettingsPlugInSettingModel()
				{
					Action_ExternalApplication_Path = @"R:\KundenDB\Kunden.exe",
					Action_ExternalApplication_Condition= @"[$CustomerId$]",
					Action_ExternalApplication_Parameter= @"/search [$CustomerId$]"
				});
						
			}
		}
		
		
		/// <summary>
		/// Fills every category in a fixed order and calls InitVersion last, so the conditional
		/// entries always sit at the end of their lists.
		/// </summary>
		public DefaultPlugInSettingsLists()
		{
			// The general entries are application behaviour, then the NCID, TAPI and COM monitors.
			// Only the TAPI monitor is flagged activated; NCID and COM keep their model defaults.
			// TAPI gets up to 10 init retries, a wait value of 6000 before each retry and an
			// internal-number length of 3.
			General = new GeneralPlugInSettingList 
			{
			new ApplicationSettingsPlugInSettingModel
			{
				// Monitoring starts on launch and is already marked active, and Outlook contacts
				// are refreshed when the application starts.
				Main_StartMonitoringOnStartup=true,
				Main_ShowSplashScreenOnStartup=true,
				UpdateOlContactsOnAppStart=true,
				IsMonitoringActive = true
			},
			
			new NcidMonitorPlugInSettingModel
			{
			
			},
			new TapiMonitorPlugInSettingModel
			{
				IsPlugInSettingActivated =true,
				TAPI_IsBoth_Selected=true,
				MaxTapiInitRetries=10,
				TapiSleepBeforeTapiInitRetry=6000,
				TapiInternalNumbersLength=3,
			},
			new ComMonitorPlugInSettingModel
			{
			}
			};
			// Init Journal PlugInSetting
			Journal = new JournalPlugInSettingList
			{
				// popup and sound
				new PopUpAndSoundPlugInSettingModel
				{
					 // The pop-up uses interval 5, and a system sound plays on incoming calls. Of
					 // the three journal entries, only the text file is flagged activated. It
					 // writes SCM_LogFile.txt into the user's Personal folder, resolved when the
					 // defaults are built. Each row is a multi-line template: start time,
					 // formatted number, a blank line, then 'LastName, FirstName', company,
					 // address and email.
					 PopUp_ShowingInterval = 5,
					PopUp_Enabled = true,
					Sound_PlaySystemSoundOnIncomingCall_Enabled = true
				},
				// Scm Journal
				new TextFilePlugInSettingModel
				{
					IsPlugInSettingActivated = true,
					TextFile_Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SCM_LogFile.txt"),
					TextFile_Row = "[$CallStartTime$]\n[$FormattedNumber$]\n\n[$LastName$], [$FirstName$]\n[$CompanyName$]\n[$PrimaryAddress$]\n[$PrimaryEmail$]"
				},
				new OutlookJournalPlugInSettingModel
				{
					OutlookJournal_JournalGroup = SettingsResources.OutlookJournalPlugin_DefaultGroup,
					OutlookJournal_Subject = SettingsResources.OutlookJournalPlugin_DefaultSubject,
					OutlookJournal_JournalContent = "[$CallStartTime$]\n[$PrimaryPhoneNumber$]\n\n[$LastName$], [$FirstName$]\n[$CompanyName$]\n[$PrimaryAddress$]\n[$PrimaryEmail$]" 
				}
			};
			// None of the five actions sets IsPlugInSettingActivated here. The journal, mail and
			// task actions share one body template, and the journal action reuses the journal
			// plug-in's default group and subject resources. The web search URL joins
			// [$CalledNumber$] and [$CompanyName$] with '+' in its query. The mail recipient is
			// the [$PrimaryEmailAddress$] token.
			Action=new ActionPlugInSettingList
			{
			   new OutlookPlugInSettingModel
			   {
			   },
			   new WebSearchPlugInSettingModel
			   {
			   WebSearchURL="https://www.google.de/?gws_rd=ssl#q=[$CalledNumber$]+[$CompanyName$]"
			   },
			   new OutlookJournalActionPlugInSettingModel
			   {
			   JournalBody= "[$CallStartTime$]\n[$PrimaryPhoneNumber$]\n\n[$LastName$], [$FirstName$]\n[$CompanyName$]\n[$PrimaryAddress$]\n[$PrimaryEmail$]",
			   JournalGroup= SettingsResources.OutlookJournalPlugin_DefaultGroup,
			   JournalTitle= SettingsResources.OutlookJournalPlugin_DefaultSubject
			   },
			    new OutlookMailActionPlugInSettingModel
			   {
			   MailBody="[$CallStartTime$]\n[$PrimaryPhoneNumber$]\n\n[$LastName$], [$FirstName$]\n[$CompanyName$]\n[$PrimaryAddress$]\n[$PrimaryEmail$]",
			   MailRecipient="[$PrimaryEmailAddress$]",
			   MailSubject=SettingsResources.OutlookMailPlugin_DefaultSubject
			   },
			    new OutlookTaskActionPlugInSettingModel
			   {
			  TaskBody="[$CallStartTime$]\n[$PrimaryPhoneNumber$]\n\n[$LastName$], [$FirstName$]\n[$CompanyName$]\n[$PrimaryAddress$]\n[$PrimaryEmail$]",
			  TaskTitle=SettingsResources.OutlookTaskPlugin_DefaultTitle
			   }
			};
			// In list order, the lookup entries are no-lookup, Outlook contacts, Google Contacts,
			// and four online directories for international prefixes 49, 41, 43 and 31. Of the
			// online entries only the first is activated. Each online entry has a URL with the
			// $CALLER_NUMBER$ token, a timeout of 2000, and regexes whose named groups street,
			// postalcode, city and companyname select data from the returned page. Several fields
			// reuse one pattern that carries all the groups, and some name patterns are empty
			// strings.
			LookUp= new LookupPlugInSettingList()
			{
				new NoLookUpPlugInSettingModel
				{
					// This entry sets both direction flags; the activated Outlook contacts entry
					// after it searches all Outlook folders.
					IsPlugInSettingActivated=true,
					NoLookUp_IsOutgoing=true,
					NoLookUp_DisableLookupDirection_Enabled=true
				},
				
				new OutlookContactsPlugInSettingModel
				{
					IsPlugInSettingActivated=true,
					CallerLookUp_SearchInAllOutlookFolder_Enabled=true
				},
				new GoogleContactsPlugInSettingModel
				{
				
				},
				new OnlinePlugInSettingModel
				{
				  OnlinePlugInSettingSpecificDescription="dasOertliche.de",
				   Plugin_Online_Url ="http://www.dasoertliche.de/Controller?page=RUECKSUCHE&context=RUECKSUCHE&action=SUCHEN&buc=&la=de&form_name=search_inv&ph=$CALLER_NUMBER$",
				   Plugin_Online_Timeout=2000,					
				   Plugin_Online_InternationalPrefix="49",		
				   Plugin_Online_Pattern_FirstName="",			
					Plugin_Online_Pattern_LastName="",
					Plugin_Online_Pattern_Street="<address>[\\t|\\s|\\n]*(?'street'.*),.*(?'postalcode'[\\d]{5}) <span class=\"\">(?'city'.*)</span>",
					Plugin_Online_Pattern_Company="<a href=.*[\\t|\\s]*class=\"name \".*><span class=\"\">(?'companyname'.*)</span>",
					Plugin_Online_Pattern_CityRegionCode="<address>[\\t|\\s|\\n]*(?'street'.*),.*(?'postalcode'[\\d]{5}) <span class=\"\">(?'city'.*)</span>",
					Plugin_Online_Pattern_CityName="<address>[\\t|\\s|\\n]*(?'street'.*),.*(?'postalcode'[\\d]{5}) <span class=\"\">(?'city'.*)</span>",
					Plugin_Online_Pattern_Address="<address>",
					IsPlugInSettingActivated=true
				},
				new OnlinePlugInSettingModel
				{
				  OnlinePlugInSettingSpecificDescription="tel.local.ch",
				   Plugin_Online_Url ="http://tel.local.ch/de/q?what=$CALLER_NUMBER$",
				   Plugin_Online_Timeout=2000,					
				   Plugin_Online_InternationalPrefix="41",						
					Plugin_Online_Pattern_FirstName="",
					Plugin_Online_Pattern_LastName="",
					Plugin_Online_Pattern_Street="class='adr'.*[\\t|\\s|\\n]*(?'street'.*)<br/>[\\t|\\s|\\n]*(?'postalcode'\\d*)\\s*(?'city'.*)",
					Plugin_Online_Pattern_Company="<title>(?'companyname'.*)-",
					Plugin_Online_Pattern_CityRegionCode="class='adr'.*[\\t|\\s|\\n]*(?'street'.*)<br/>[\\t|\\s|\\n]*(?'postalcode'\\d*)\\s*(?'city'.*)",
					Plugin_Online_Pattern_CityName="class='adr'.*[\\t|\\s|\\n]*(?'street'.*)<br/>[\\t|\\s|\\n]*(?'postalcode'\\d*)\\s*(?'city'.*)"			
				},
				new OnlinePlugInSettingModel
				{
				   OnlinePlugInSettingSpecificDescription="telefonabc.at",
				   Plugin_Online_InternationalPrefix="43",	
				   Plugin_Online_Url = "http://www.telefonabc.at/result.aspx?what=$CALLER_NUMBER$&where=&exact=false&firstname=&lastname=&street=&appendix=&telpre=&telnr=&branch=&p=0&l=&sid=&did=&cc=",
				   Plugin_Online_Timeout =2000,
				   Plugin_Online_Pattern_FirstName="itemprop=\"name\".*\\s*(?'lastname'.*)\\s*(?'firstname'.*)",
				    Plugin_Online_Pattern_LastName="itemprop=\"name\".*\\s*(?'lastname'.*)\\s*(?'firstname'.*)",
					Plugin_Online_Pattern_Street="itemprop=\"streetAddress\">(?'street'.*)<",
					Plugin_Online_Pattern_Company="itemprop=\"name\".*\\s*(?'companyname'.*)",
					Plugin_Online_Pattern_CityRegionCode="itemprop=\"postalCode\">(?'postalcode'\\d*)<",
					Plugin_Online_Pattern_CityName="itemprop=\"addressLocality\">(?'city'.*)<"
				},
				new OnlinePlugInSettingModel
				{
				   OnlinePlugInSettingSpecificDescription="www.gevonden.cc",
				   Plugin_Online_InternationalPrefix="31",	
				   Plugin_Online_Url = "http://www.gevonden.cc/telefoonnummer/$CALLER_NUMBER$/",
				   Plugin_Online_Timeout =2000,
				    Plugin_Online_Pattern_FirstName= "class=\"resultaat\".*<b>(?'companyname'.*)</b><br />&nbsp;(?'street'.*?)&nbsp;<br />&nbsp;(?'postalcode'.*?)&nbsp;(?'city'.*?)<br />",
					Plugin_Online_Pattern_LastName="class=\"resultaat\".*<b>(?'companyname'.*)</b><br />&nbsp;(?'street'.*?)&nbsp;<br />&nbsp;(?'postalcode'.*?)&nbsp;(?'city'.*?)<br />",
					Plugin_Online_Pattern_Street="class=\"resultaat\".*<b>(?'companyname'.*)</b><br />&nbsp;(?'street'.*?)&nbsp;<br />&nbsp;(?'postalcode'.*?)&nbsp;(?'city'.*?)<br />",
					Plugin_Online_Pattern_Company="class=\"resultaat\".*<b>(?'companyname'.*)</b><br />&nbsp;(?'street'.*?)&nbsp;<br />&nbsp;(?'postalcode'.*?)&nbsp;(?'city'.*?)<br />",
					Plugin_Online_Pattern_CityRegionCode="class=\"resultaat\".*<b>(?'companyname'.*)</b><br />&nbsp;(?'street'.*?)&nbsp;<br />&nbsp;(?'postalcode'.*?)&nbsp;(?'city'.*?)<br />",
					Plugin_Online_Pattern_CityName="class=\"resultaat\".*<b>(?'companyname'.*)</b><br />&nbsp;(?'street'.*?)&nbsp;<br />&nbsp;(?'postalcode'.*?)&nbsp;(?'city'.*?)<br />"
				}
			};
			// The two missed-call handlers, an Outlook task and a mail, use the same resource
			// string as title and subject, and neither is flagged activated here.
			MissedCalles=new MissedCallsPlugInSettingList(){
			new OutlookTaskPlugInSettingModel
			{
				// Unlike the journal templates, this body puts the blank line right after the
				// start time, before the phone number.
				OutlookTask_TaskContent = "[$CallStartTime$]\n\n[$PrimaryPhoneNumber$]\n[$LastName$], [$FirstName$]\n[$CompanyName$]\n[$PrimaryAddress$]\n[$PrimaryEmail$]",
				OutlookTask_TaskTitle = SettingsResources.OutlookMissedCallPlugin_DefaultTitle
			},
			new SendMailPlugInSettingModel
			{
			 SendMail_Subject =SettingsResources.OutlookMissedCallPlugin_DefaultTitle,
			 SendMail_EMailContent ="[$CallStartTime$]\n\n[$PrimaryPhoneNumber$]\n[$LastName$], [$FirstName$]\n[$CompanyName$]\n[$PrimaryAddress$]\n[$PrimaryEmail$]"
			}};

			// Must come after LookUp and Action are assigned; calling it earlier would add to null
			// lists and throw NullReferenceException.
			InitVersion();
		}
	}
}
