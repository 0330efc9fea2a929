using System.Windows;
using Jam.Utils;
using Jam.UI;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.General
{
    /// <summary>
    /// Базовый контроллер общих настроек плагина
    /// </summary>
    public abstract class GeneralPlugInSettingViewModelBase : CallMonitorPlugInSettingViewModelBase, IGeneralPlugInSettingBase
    {
        /// <summary>
        /// Конструктор контроллера
        /// </summary>
        protected GeneralPlugInSettingViewModelBase(string pListDescription, GeneralPlugInSettingModelBase pModel) : base(pListDescription, pModel)
        {
        }

        /// <summary>
        /// Тип элемента
        /// </summary>
        public GeneralPlugInSettingViewModelBase PlugInsInterfaceType { get; set; }
    }
}
