/*
 * Pairs each plug-in setting model type with the view model type that edits it and builds view
 * models on demand. The constructor fills the map with the built-in pairs, and further pairs can
 * be added through RegisterSetting. GetViewModel looks up the model's runtime type, hands back the
 * view model already attached to the model when there is one, and otherwise creates a new one by
 * reflection through a constructor that takes the model.
 */
using System;
using System.Collections.Generic;
using Jam.Observables;
using SmartCallMonitorApplication.CallMonitorPlugInSetting;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.ExternalApplication;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookContactExport;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookJournalAction;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookMailAction;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.OutlookTaskAction;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.WebSearch;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.Application;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.COM;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.NCID;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.TAPI;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.OutlookJournal;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.PopUpAndSound;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.TextFile;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Database;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.GoogleContacts;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.NoLookUp;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Online;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.OutlookContacts;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.OutlookTask;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.SendMail;

namespace SmartCallMonitorApplication.Core.Helper
{
  public class ViewModelServiceLocator
  {
    /// <summary>
    /// Keyed by exact model type, so a subclass of a registered model does not match; the value
    /// types are only checked when GetViewModel invokes them.
    /// </summary>
    private readonly Dictionary<Type, Type> m_UiElements;

    public ViewModelServiceLocator()
    {
      m_UiElements = new Dictionary<Type, Type>();

      // Pairs are grouped as action, general monitor, journal, lookup and missed-call settings;
      // order has no effect on lookup, but a model type listed twice makes Dictionary.Add throw
      // and aborts construction.
      RegisterSetting(typeof(ExternalApplicationSettingsPlugInSettingModel),typeof(ExternalApplicationSettingsPlugInSettingViewModel));
      RegisterSetting(typeof(OutlookPlugInSettingModel), typeof(OutlookPlugInSettingViewModel));
      RegisterSetting(typeof(WebSearchPlugInSettingModel), typeof(WebSearchPlugInSettingViewModel));
      RegisterSetting(typeof(OutlookJournalActionPlugInSettingModel), typeof(OutlookJournalActionPlugInSettingViewModel));
      RegisterSetting(typeof(OutlookMailActionPlugInSettingModel), typeof(OutlookMailActionPlugInSettingViewModel));
      RegisterSetting(typeof(OutlookTaskActionPlugInSettingModel), typeof(OutlookTaskActionPlugInSettingViewModel));

      RegisterSetting(typeof(ApplicationSettingsPlugInSettingModel), typeof(ApplicationSettingsPlugInSettingViewModel));
      RegisterSetting(typeof(ComMonitorPlugInSettingModel), typeof(ComMonitorPlugInSettingViewModel));
      RegisterSetting(typeof(NcidMonitorPlugInSettingModel), typeof(NcidMonitorPlugInSettingViewModel));
      RegisterSetting(typeof(TapiMonitorPlugInSettingModel), typeof(TapiMonitorPlugInSettingViewModel));

      RegisterSetting(typeof(OutlookJournalPlugInSettingModel), typeof(OutlookJournalPlugInSettingViewModel));
      RegisterSetting(typeof(PopUpAndSoundPlugInSettingModel), typeof(PopUpAndSoundPlugInSettingViewModel));
      RegisterSetting(typeof(TextFilePlugInSettingModel), typeof(TextFilePlugInSettingViewModel));

      RegisterSetting(typeof(DatabasePlugInSettingModel), typeof(DatabasePlugInSettingViewModel));
      RegisterSetting(typeof(GoogleContactsPlugInSettingModel), typeof(GoogleContactsPlugInSettingViewModel));
      RegisterSetting(typeof(NoLookUpPlugInSettingModel), typeof(NoLookUpPlugInSettingViewModel));
      RegisterSetting(typeof(OnlinePlugInSettingModel), typeof(OnlinePlugInSettingViewModel));
      RegisterSetting(typeof(OutlookContactsPlugInSettingModel), typeof(OutlookContactsPlugInSettingViewModel));

      RegisterSetting(typeof(OutlookTaskPlugInSettingModel), typeof(OutlookTaskPlugInSettingViewModel));
      RegisterSetting(typeof(SendMailPlugInSettingModel), typeof(SendMailPlugInSettingViewModel));
    }

    /// <summary>
    /// Throws ArgumentException if pModel is already registered, including types added by the
    /// constructor, so an existing pair cannot be replaced; neither argument is checked against the
    /// setting base classes.
    /// </summary>
    public void RegisterSetting(Type pModel, Type pViewModel)
    {
      m_UiElements.Add(pModel, pViewModel);
    }

    public CallMonitorPlugInSettingViewModelBase GetViewModel(CallMonitorPlugInSettingModelBase pModel)
    {
      // An unregistered model yields null even if it already carries a ViewModel, because this
      // check runs before the cached one.
      if (!m_UiElements.ContainsKey(pModel.GetType()))
        return null;
      Type type = m_UiElements[pModel.GetType()];
      // A view model already attached to the model is reused, so repeated calls for that model
      // return the same object; a newly created one is not assigned back by this method.
      if (pModel.ViewModel != null)
        return pModel.ViewModel;
      // GetConstructor with a type array searches public instance constructors; a view model
      // lacking one that accepts the model makes this method return null instead of throwing.
      var ctor = type.GetConstructor(new[] { pModel.GetType() });
      if (ctor == null)
        return null;
      // The cast throws InvalidCastException if the registered view model type does not derive
      // from CallMonitorPlugInSettingViewModelBase.
      return (CallMonitorPlugInSettingViewModelBase)ctor.Invoke(new object[] { pModel });
    }
  }
}
