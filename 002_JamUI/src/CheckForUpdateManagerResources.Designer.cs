namespace Jam.UI {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class CheckForUpdateManagerResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CheckForUpdateManagerResources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Jam.UI.CheckForUpdateManagerResources", typeof(CheckForUpdateManagerResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AutomaticCheck {
            get {
                return ResourceManager.GetString("AutomaticCheck", resourceCulture);
            }
        }

        internal static string Download_Header {
            get {
                return ResourceManager.GetString("Download_Header", resourceCulture);
            }
        }

        internal static string Download_ProgressDescription {
            get {
                return ResourceManager.GetString("Download_ProgressDescription", resourceCulture);
            }
        }

        internal static string DownloadError_EventLogMessage {
            get {
                return ResourceManager.GetString("DownloadError_EventLogMessage", resourceCulture);
            }
        }

        internal static string DownloadError_Header {
            get {
                return ResourceManager.GetString("DownloadError_Header", resourceCulture);
            }
        }

        internal static string Error_Message {
            get {
                return ResourceManager.GetString("Error_Message", resourceCulture);
            }
        }

        internal static string InstallError_EventLogMessage {
            get {
                return ResourceManager.GetString("InstallError_EventLogMessage", resourceCulture);
            }
        }

        internal static string InstallError_Header {
            get {
                return ResourceManager.GetString("InstallError_Header", resourceCulture);
            }
        }

        internal static string NewKeyRequired_Header {
            get {
                return ResourceManager.GetString("NewKeyRequired_Header", resourceCulture);
            }
        }

        internal static string NewKeyRequired_Message {
            get {
                return ResourceManager.GetString("NewKeyRequired_Message", resourceCulture);
            }
        }

        internal static string NewKeyRequiredError_EventLogMessage {
            get {
                return ResourceManager.GetString("NewKeyRequiredError_EventLogMessage", resourceCulture);
            }
        }

        internal static string NewKeyRequiredError_Header {
            get {
                return ResourceManager.GetString("NewKeyRequiredError_Header", resourceCulture);
            }
        }

        internal static string NewKeyRequiredError_Message {
            get {
                return ResourceManager.GetString("NewKeyRequiredError_Message", resourceCulture);
            }
        }

        internal static string NoUpdateAvailable_Header {
            get {
                return ResourceManager.GetString("NoUpdateAvailable_Header", resourceCulture);
            }
        }

        internal static string NoUpdateAvailable_Message {
            get {
                return ResourceManager.GetString("NoUpdateAvailable_Message", resourceCulture);
            }
        }

        internal static string PleaseContactUs {
            get {
                return ResourceManager.GetString("PleaseContactUs", resourceCulture);
            }
        }

        internal static string UnknownError {
            get {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }

        internal static string UpdateAvailable_Cancel_Caption {
            get {
                return ResourceManager.GetString("UpdateAvailable_Cancel_Caption", resourceCulture);
            }
        }

        internal static string UpdateAvailable_Cancel_Description {
            get {
                return ResourceManager.GetString("UpdateAvailable_Cancel_Description", resourceCulture);
            }
        }

        internal static string UpdateAvailable_DownloadArea_Caption {
            get {
                return ResourceManager.GetString("UpdateAvailable_DownloadArea_Caption", resourceCulture);
            }
        }

        internal static string UpdateAvailable_DownloadArea_Description {
            get {
                return ResourceManager.GetString("UpdateAvailable_DownloadArea_Description", resourceCulture);
            }
        }

        internal static string UpdateAvailable_DownloadNow_Caption {
            get {
                return ResourceManager.GetString("UpdateAvailable_DownloadNow_Caption", resourceCulture);
            }
        }

        internal static string UpdateAvailable_DownloadNow_Description {
            get {
                return ResourceManager.GetString("UpdateAvailable_DownloadNow_Description", resourceCulture);
            }
        }

        internal static string UpdateAvailable_Header {
            get {
                return ResourceManager.GetString("UpdateAvailable_Header", resourceCulture);
            }
        }

        internal static string UpdateAvailable_Message {
            get {
                return ResourceManager.GetString("UpdateAvailable_Message", resourceCulture);
            }
        }

        internal static string UpdateAvailable_MessageOsNotSupported {
            get {
                return ResourceManager.GetString("UpdateAvailable_MessageOsNotSupported", resourceCulture);
            }
        }

        internal static string UpdateCheck_Header {
            get {
                return ResourceManager.GetString("UpdateCheck_Header", resourceCulture);
            }
        }

        internal static string UpdateCheckError_EventLogMessage {
            get {
                return ResourceManager.GetString("UpdateCheckError_EventLogMessage", resourceCulture);
            }
        }

        internal static string UpdateCheckError_Header {
            get {
                return ResourceManager.GetString("UpdateCheckError_Header", resourceCulture);
            }
        }
    }
}
