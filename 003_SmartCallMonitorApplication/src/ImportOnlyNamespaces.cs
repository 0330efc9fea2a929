// Namespaces of the program that files import with a using directive but from which they use no
// type. Each is declared empty here so that those using directives resolve.

namespace SmartCallMonitorApplication.Core.Enums
{
}

namespace SmartCallMonitorApplication.Core.Converter.Base
{
}

namespace SmartCallMonitorApplication.Core.Support
{
}

namespace SmartCallMonitorApplication.Core.SystemManager
{
}

namespace SmartCallMonitorApplication.Core.Messenger
{
}

namespace SmartCallMonitorApplication.Core.ComponentModel
{
}

namespace SmartCallMonitorApplication.CallMonitorControl.InternetSearch
{
}

namespace SmartCallMonitorApplication.Models.Interfaces
{
}

namespace SmartCallMonitorApplication.Models.Filter
{
}

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Action.Base
{
}

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.View
{
}

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.OutlookJournal.Model
{
}

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.PopUpAndSound.Model
{
}

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.TextFile.Model
{
}

namespace SmartCallMonitorApplication.Utils.Helper
{
}

namespace SmartCallMonitorApplication.Utility
{
}

namespace SmartCallMonitorApplication.Tools
{
}

namespace SmartCallMonitorApplication.Localization
{
}

namespace SmartCallMonitorApplication.CallMonitorSetting
{
}
