/*
 * Binds an Outlook-task setting for missed calls to the settings dialog. The task title, reminder
 * flag and task content are read from and written to the model held in m_Model, and a change
 * notification is raised only when a value actually differs. LoadData fills in the section's icon,
 * texts and hyperlink, and enables the setting only when OutlookHelper reports Outlook as
 * available. The string indexer checks title and content by property name, and IsValid passes only
 * when both checks report no error.
 */
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.View;
using SmartCallMonitorApplication.Core.ValidationRule;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.Properties;
using System;
using System.Windows;


namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.OutlookTask
{
	public class OutlookTaskPlugInSettingViewModel : MissedCallsPlugInSettingViewModelBase, IOutlookTaskPlugInSetting
	{
		#region Constructors

		/// <summary>
		/// Every accessor below casts m_Model to OutlookTaskPlugInSettingModel, so m_Model must
		/// hold that type or the cast throws.
		/// </summary>
		public OutlookTaskPlugInSettingViewModel(String pListDescription, OutlookTaskPlugInSettingModel pModel)
			: base(pListDescription, pModel)
		{
		}

		/// <summary>
		/// Shorthand that uses the class description from the settings resources as the list text.
		/// </summary>
		public OutlookTaskPlugInSettingViewModel(OutlookTaskPlugInSettingModel pModel)
			: this(SettingsResources.OutlookTaskPlugInSetting_ClassDescription, pModel)
		{ }

		#endregion


		#region Model-View Properties

		public String OutlookTask_TaskTitle
		{
			get { return ((OutlookTaskPlugInSettingModel)m_Model).OutlookTask_TaskTitle; }
			set
			{
				// The value is compared before assigning, so setting the same text again raises no
				// PropertyChanged; string != compares contents.
				if (((OutlookTaskPlugInSettingModel)m_Model).OutlookTask_TaskTitle != value)
				{
					((OutlookTaskPlugInSettingModel)m_Model).OutlookTask_TaskTitle = value;
					OnPropertyChanged(() => OutlookTask_TaskTitle);
				}
			}
		}

		public Boolean OutlookTask_Reminder_Enabled
		{
			get { return ((OutlookTaskPlugInSettingModel)m_Model).OutlookTask_Reminder_Enabled; }
			set
			{
				if (((OutlookTaskPlugInSettingModel)m_Model).OutlookTask_Reminder_Enabled != value)
				{
					((OutlookTaskPlugInSettingModel)m_Model).OutlookTask_Reminder_Enabled = value;
					OnPropertyChanged(() => OutlookTask_Reminder_Enabled);
				}
			}
		}

		public String OutlookTask_TaskContent
		{
			get { return ((OutlookTaskPlugInSettingModel)m_Model).OutlookTask_TaskContent; }
			set
			{
				if (((OutlookTaskPlugInSettingModel)m_Model).OutlookTask_TaskContent != value)
				{
					((OutlookTaskPlugInSettingModel)m_Model).OutlookTask_TaskContent = value;
					OnPropertyChanged(() => OutlookTask_TaskContent);
				}
			}
		}

		#endregion


		#region Methods

		/// <summary>
		/// ErrorHint is only assigned when Outlook is missing; when Outlook is present, its
		/// existing value is left unchanged.
		/// </summary>
		protected override void LoadData()
		{
			//--- Check if OutlookHelper is available ---
			if (OutlookHelper.IsAvailable == false)
				ErrorHint = Resources.Outlook_NotAvailable;

			SectionDescriptionVisability = true;
			SectionIcon = Resources.outlook_task_add_32;
			SectionDescription = SettingsResources.OutlookTaskPlugInSetting_SettingDescription;
			IsCheckedDescription = SettingsResources.OutlookTaskPlugInSetting_IsCheckedDescription;

			// Follows availability, so the setting is disabled whenever OutlookHelper reports no
			// Outlook.
			IsPlugInSettingEnabled = OutlookHelper.IsAvailable;

			HyperlinkText = SettingsResources.OutlookTaskPlugInSetting_HyperlinkText;
			HyperlinkVisability = true;
		}

		protected override void ExecuteHyperlinkClickedCommand()
		{
			// The hyperlink opens Outlook's task list through the helper rather than this
			// setting's data.
			OutlookHelper.ShowTasks();
		}

		#endregion

		#region IPlugInSettingsInterface

		/// <summary>
		/// Nothing in this class assigns this property, so it stays null unless set from outside.
		/// </summary>
		public IOutlookTaskPlugInSetting PlugInsInterfaceType { get; set; }

		#endregion


		#region IMissedCallsPlugInSettingBase

		#region Validator

		//--- Validator ---
		public override Boolean IsValid()
		{
			// The single & evaluates both indexer calls even after the first fails, and a null
			// result means no error, so an empty title alone makes this false.
			return (this["OutlookTask_TaskTitle"] == null) &
					(this["OutlookTask_TaskContent"] == null);
		}

		#endregion

		/// <summary>
		/// The activation flag is cleared unconditionally, whatever the user entered.
		/// </summary>
		protected override void SanitizeData()
		{
			//--- This Plugin does not support this OnMissedCallsPluginFeature ---
			((OutlookTaskPlugInSettingModel)m_Model).IsPlugInSettingActivated = false;
		}

		#endregion
		
		#region IDataErrorInfo

		public override string this[string pName]
		{
			get
			{
				// Any property name other than the two checked here falls through and returns
				// null, meaning valid.
				string lResult = null;

				if (pName == "OutlookTask_TaskTitle")
					lResult = ViewModelValidation.ValidateEmptyText(OutlookTask_TaskTitle);

				if (pName == "OutlookTask_TaskContent")
					lResult = ViewModelValidation.ValidateEmptyText(OutlookTask_TaskContent);
				//--- Else ---
				return lResult;
			}
		}

		#endregion
	}
}
