/*
 * Binds a send-mail setting for missed calls to the settings dialog. Recipient, subject and mail
 * body are passed straight through to the model in m_Model, and PropertyChanged is raised only on
 * a real change. LoadData sets the section's icon, texts and hyperlink, reports an error hint, and
 * disables the setting when OutlookHelper finds no Outlook. The indexer validates the recipient as
 * an e-mail address and the subject and body as non-empty text, and IsValid combines all three
 * results.
 */
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action;
using SmartCallMonitorApplication.Core.ValidationRule;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.Properties;
using System;


namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.SendMail
{
	public class SendMailPlugInSettingViewModel : MissedCallsPlugInSettingViewModelBase, ISendMailPlugInSetting
	{
		#region Constructors

		/// <summary>
		/// The properties cast m_Model to SendMailPlugInSettingModel, so a model of any other type
		/// makes each accessor throw.
		/// </summary>
		public SendMailPlugInSettingViewModel(String pListDescription, SendMailPlugInSettingModel pModel)
			: base(pListDescription, pModel)
		{
		}

		public SendMailPlugInSettingViewModel(SendMailPlugInSettingModel pModel)
			: this(SettingsResources.SendMailPlugInSetting_ClassDescription, pModel)
		{ }

		#endregion


		#region Model-View Properties

		public String SendMail_Recipient
		{
			get { return ((SendMailPlugInSettingModel)m_Model).SendMail_Recipient; }
			set
			{
				// Assigning an unchanged value is a no-op that raises no notification.
				if (((SendMailPlugInSettingModel)m_Model).SendMail_Recipient != value)
				{
					((SendMailPlugInSettingModel)m_Model).SendMail_Recipient = value;
					OnPropertyChanged(() => SendMail_Recipient);
				}
			}
		}

		public String SendMail_Subject
		{
			get { return ((SendMailPlugInSettingModel)m_Model).SendMail_Subject; }
			set
			{
				if (((SendMailPlugInSettingModel)m_Model).SendMail_Subject != value)
				{
					((SendMailPlugInSettingModel)m_Model).SendMail_Subject = value;
					OnPropertyChanged(() => SendMail_Subject);
				}
			}
		}

		public String SendMail_EMailContent
		{
			get { return ((SendMailPlugInSettingModel)m_Model).SendMail_EMailContent; }
			set
			{
				if (((SendMailPlugInSettingModel)m_Model).SendMail_EMailContent != value)
				{
					((SendMailPlugInSettingModel)m_Model).SendMail_EMailContent = value;
					OnPropertyChanged(() => SendMail_EMailContent);
				}
			}
		}
		#endregion


		#region Methods

		/// <summary>
		/// ErrorHint is assigned only when Outlook is unavailable, and IsPlugInSettingEnabled is
		/// set from the same check.
		/// </summary>
		protected override void LoadData()
		{
			//--- Check if OutlookHelper is available ---
			if (OutlookHelper.IsAvailable == false)
				ErrorHint = Resources.Outlook_NotAvailable;

			SectionDescriptionVisability = true;
			SectionIcon = Resources.outlook_new_mail_32;
			SectionDescription = SettingsResources.SendMailPlugInSetting_SectionDescription;
			IsCheckedDescription = SettingsResources.SendMailPlugInSetting_IsCheckedDescription;

			IsPlugInSettingEnabled = OutlookHelper.IsAvailable;

			HyperlinkText = SettingsResources.SendMailPlugInSetting_HyperlinkText;
			HyperlinkVisability = true;
		}

		protected override void ExecuteHyperlinkClickedCommand()
		{
			// Clicking the hyperlink shows Outlook's sent mails.
			OutlookHelper.ShowSentMails();
		}

		#endregion


		#region IPlugInSettingsInterface

		/// <summary>
		/// This property is never assigned here, so it defaults to null.
		/// </summary>
		public ISendMailPlugInSetting PlugInsInterfaceType { get; set; }

		#endregion


		#region IMissedCallsPlugInSettingBase

		#region Validator

		//--- Validator ---
		public override Boolean IsValid()
		{
			// With the non-short-circuit &, all three fields are validated on every call; any one
			// non-null message, such as a bad recipient address, makes the whole result false.
			return (this["SendMail_Recipient"] == null) &
					(this["SendMail_Subject"] == null) &
					(this["SendMail_EMailContent"] == null);
		}

		#endregion

		/// <summary>
		/// Activation is always switched off here, whatever the field values.
		/// </summary>
		protected override void SanitizeData()
		{
			//--- This Plugin does not support this OnMissedCallsPluginFeature ---
			((SendMailPlugInSettingModel)m_Model).IsPlugInSettingActivated = false;
		}

		#endregion

		#region IDataErrorInfo

		public override string this[string pName]
		{
			get
			{
				// A null result means no error, and this is also what unknown property names
				// return.
				string lResult = null;

				if (pName == "SendMail_Recipient")
					lResult = ViewModelValidation.ValidateEMailAdress(this.SendMail_Recipient);
				
				if (pName == "SendMail_Subject")
					lResult = ViewModelValidation.ValidateEmptyText(this.SendMail_Subject);

				if (pName == "SendMail_EMailContent")
					lResult = ViewModelValidation.ValidateEmptyText(this.SendMail_EMailContent);
				//--- Else ---
				return lResult;
			}
		}

		#endregion
	}
}
