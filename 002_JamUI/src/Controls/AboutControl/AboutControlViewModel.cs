/*
 * Backs an about screen. Static properties read product, version, licence and trial details from
 * shared core objects. Instance commands open or copy links that are built when needed. The
 * constructor fixes the query-string pairs once. BuildCompleteUrl then picks a base address and a
 * subset of those pairs for each link type, and both OpenLink and CopyLink go through it. For
 * commercial products, client and key values come from Armadillo.Instance, and its KeyChanged
 * event re-raises the InstallationKey change notification.
 */
namespace Jam.UI.Controls.AboutControl
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using JamUtilsCore;
    using JamUtilsCore.Controls;
    using Observables;
    using Observables.Delegates;
    using Commands;
    using ExtensionMethods;
    using IO;
    using Properties;
    using Security;
    using System.Collections.Generic;
    using System.Diagnostics;
    using TaskDialogs;

    public class AboutControlViewModel : ObservableObject
    {
        #region constants

        /// <summary>
        /// Prefix joined to the contact address to form the mail link; the mail case adds its query
        /// pairs after it.
        /// </summary>
        private const string cMailToPrefix = "mailto:";
        /// <summary>
        /// Sub-path appended to the home address to form the customer area base, which the
        /// ordering, customer area and support links all build on.
        /// </summary>
        private const string cCustomerSubPage = "customers";
        private const string cIndexPhpPage = "index.php";
        private const string cPricesPhpPage = "prices.php";
        private const string cContactPhpPage = "contact.php";

        #endregion

        #region properties

        public static ProductType ProductType { get { return CoreObject.ProductType; } }
        public static string ProductName { get { return CoreObject.Product; } }
        public static string Edition { get { return CoreObject.Edition; } }
        /// <summary>
        /// Fills the resource format with the short version as the first argument and the full
        /// version as the second, using the current culture.
        /// </summary>
        public static string Version { get { return String.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.AboutControl_Version, CoreObject.VersionShort, CoreObject.Version); } }
        public static string Copyright { get { return JamUtilsCoreObject.Copyright; } }
        public static string HomeLinkText { get { return JamUtilsCoreObject.Homepage; } }
        public static string ProductPageLinkText { get { return CoreObject.ProductPage; } }
        public static string OrderingLinkText { get { return JamUtilsCoreObject.Ordering; } }

        /// <summary>
        /// Built on first read from the home address plus the customer sub-path and cached in the
        /// field, so later reads on this instance reuse that first result.
        /// </summary>
        public string CustomerAreaLinkText
        {
            get
            {
                if (m_CustomerAreaLinkText == null)
                    m_CustomerAreaLinkText = new Uri(HomeLinkText).AppendSubPath(cCustomerSubPage);

                return m_CustomerAreaLinkText.ToString();
            }
        }

        public static string SupportLinkText { get { return JamUtilsCoreObject.SupportAddress; } }
        public static string ContactMailText { get { return CoreObject.ProductMailAddress; } }

        /// <summary>
        /// Only commercial products report a client ID; every other product type yields an empty
        /// string.
        /// </summary>
        public static string CustomerId
        {
            get
            {
                switch (ProductType)
                {
                    case ProductType.Commercial:
                        return Armadillo.Instance.EmbeddedUserIDAsString();

                    default:
                        return string.Empty;
                }
            }
        }

        public static string InstallationKey
        {
            get
            {
                switch (ProductType)
                {
                    case ProductType.Commercial:
                        return Armadillo.Instance.ProductKey();

                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Starts at -1 so a missing trial object falls into the no-days branch. For example, no
        /// instance or DaysLeft 0 gives the no-days text, while DaysLeft 12 formats 12 into the
        /// days-left text.
        /// </summary>
        public static string TrialRemainingDays
        {
            get
            {
                int lDaysLeft = -1;

                if (Trial.Instance != null)
                    lDaysLeft = Trial.Instance.DaysLeft;

                if (lDaysLeft <= 0)
                    return Resources.AboutControl_NoDaysLeft;

                return string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.AboutControl_DaysLeft, lDaysLeft);
            }
        }

        /// <summary>
        /// Falls back to the entry assembly's file icon when the core object carries no image; the
        /// result can still be null.
        /// </summary>
        public static System.Drawing.Image ProductIcon
        {
            get { return CoreObject.Image ?? GetAssemblyIcon(); }
        }

        /// <summary>
        /// Created lazily once and reused, so every binding shares one command that passes its link
        /// type parameter to OpenLink.
        /// </summary>
        public ICommand OpenLinkCommand
        {
            get
            {
                if (m_OpenLinkCommand == null)
                    m_OpenLinkCommand = new Commands.DelegateCommand<AboutLinkTypes>(OpenLink);

                return m_OpenLinkCommand;
            }
        }

        public ICommand CopyLinkCommand
        {
            get
            {
                if (m_CopyLinkCommand == null)
                    m_CopyLinkCommand = new Commands.DelegateCommand<AboutLinkTypes>(CopyLink);

                return m_CopyLinkCommand;
            }
        }

        public static ICommand CheckForUpdateCommand { get { return PredefinedCommands.CheckForUpdateCommand; } }

        /// <summary>
        /// Non-commercial products get null here, so a bound control has no command to run.
        /// </summary>
        public static ICommand ChangeKeyCommand
        {
            get
            {
                switch (ProductType)
                {
                    case ProductType.Commercial:
                        return PredefinedCommands.ChangeLicenseKeyCommand;

                    default:
                        return null;
                }
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// All query and mail pairs are captured here once and keep the values read at
        /// construction; number values are formatted with the current culture.
        /// </summary>
        public AboutControlViewModel()
        {
            m_LanguageParameter = new KeyValuePair<string, string>("language", Resources.TwoLetterIsoCode);
            m_ArticleNumberParameter = new KeyValuePair<string, string>("article_no", CoreObject.ArticleNumber.ToString(System.Globalization.CultureInfo.CurrentCulture));
            m_VersionNumberParameter = new KeyValuePair<string, string>("version_no", CoreObject.Version.ToString());
            m_ArticleGroupIdParameter = new KeyValuePair<string, string>("article_group_id", CoreObject.ArticleGroupId.ToString(System.Globalization.CultureInfo.CurrentCulture));

            // Non-commercial products still get a client_id pair with an empty value, but only the
            // commercial support link adds it to a URL.
            switch (ProductType)
            {
                case ProductType.Commercial:
                    m_ClientIdParameter = new KeyValuePair<string, string>("client_id", Armadillo.Instance.EmbeddedUserIDAsString());
                    break;

                default:
                    m_ClientIdParameter = new KeyValuePair<string, string>("client_id", string.Empty);
                    break;
            }

            switch (ProductType)
            {
                case ProductType.Commercial:
                    m_MailToBodyParameter = new KeyValuePair<string, string>("body", String.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.AboutControlViewModel_MailBody_My_client_ID_is, Armadillo.Instance.EmbeddedUserIDAsString()));
                    break;

                default:
                    m_MailToBodyParameter = new KeyValuePair<string, string>("body", string.Empty);
                    break;
            }

            // Subject combines the product name with the already formatted version string.
            m_MailToSubjectParameter = new KeyValuePair<string, string>("subject", String.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.AboutControlViewModel_MailSubject_Help_request_for_product_version, ProductName, Version));

            // Re-raises change notification for InstallationKey whenever the key changes, so bound
            // views read it again; wired only for commercial products, the only type that reports
            // a key.
            if (ProductType == ProductType.Commercial)
                Armadillo.Instance.KeyChanged += (_, __) => OnPropertyChanged(() => InstallationKey);
        }

        #endregion

        #region methods

        /// <summary>
        /// Builds the URL first and then hands it to Files.Exec. A launch failure surfacing as
        /// Win32Exception shows a message matched to the link type and then puts the URL on the
        /// clipboard.
        /// </summary>
        private void OpenLink(AboutLinkTypes pAboutLinkType)
        {
            var lCompleteUrl = BuildCompleteUrl(pAboutLinkType);

            // For the mail link, when the current process name equals the checked value, the
            // active window is closed before launching, but only if it is the application's main
            // window. SingleOrDefault throws if more than one window reports itself active.
            if (pAboutLinkType == AboutLinkTypes.Mail && (Process.GetCurrentProcess().ProcessName == "OUTLOOK"))
            {
                var lWindow = Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);

                if (lWindow != null && lWindow.Equals(Application.Current.MainWindow))
                    lWindow.Close();
            }

            try
            {
                Files.Exec("open", lCompleteUrl, true);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                switch (pAboutLinkType)
                {
                    case AboutLinkTypes.Mail:
                        MessageBox.Show(Jam.Properties.Resources.AboutDialog_OpenMailClientError, String.Empty);
                        break;

                    default:
                        MessageBox.Show(Jam.Properties.Resources.AboutDialog_OpenBrowserError, String.Empty);
                        break;
                }

                // Runs after the message box is dismissed, so the URL can be pasted whichever
                // message was shown.
                Clipboard.SetText(lCompleteUrl);
            }
        }

        /// <summary>
        /// Produces the same URL as OpenLink for the same link type, but only writes it to the
        /// clipboard without launching anything.
        /// </summary>
        private void CopyLink(AboutLinkTypes pAboutLinkType)
        {
            var lCompleteUrl = BuildCompleteUrl(pAboutLinkType);

            Clipboard.SetText(lCompleteUrl);
        }

        /// <summary>
        /// Chooses a base address and its query pairs per link type. Home and product page use
        /// their addresses unchanged; the other types append a page or query pairs prepared in the
        /// constructor. An enum value not listed throws ArgumentOutOfRangeException.
        /// </summary>
        private string BuildCompleteUrl(AboutLinkTypes pAboutLinkType)
        {
            Uri lCompleteUri = null;

            var lQueryParameters = new Dictionary<string, string>();

            switch (pAboutLinkType)
            {
                case AboutLinkTypes.Home:
                    lCompleteUri = new Uri(HomeLinkText);
                    break;

                case AboutLinkTypes.ProductPage:
                    lCompleteUri = new Uri(ProductPageLinkText);
                    break;

                case AboutLinkTypes.Ordering:
                    lQueryParameters.Add(m_LanguageParameter.Key, m_LanguageParameter.Value);
                    lQueryParameters.Add(m_ArticleGroupIdParameter.Key, m_ArticleGroupIdParameter.Value);
                    // Takes the customer area address with every occurrence of the first suffix
                    // string replaced by the second, then appends the prices page and the language
                    // and article group pairs.
                    lCompleteUri = new Uri(CustomerAreaLinkText.Replace(".com", ".de"))
                                        .AppendSubPath(cPricesPhpPage)
                                        .AddParameters(lQueryParameters);
                    break;

                case AboutLinkTypes.CustomerArea:
                    lQueryParameters.Add(m_LanguageParameter.Key, m_LanguageParameter.Value);
                    lCompleteUri = new Uri(CustomerAreaLinkText)
                                        .AppendSubPath(cIndexPhpPage)
                                        .AddParameters(lQueryParameters);
                    break;

                case AboutLinkTypes.Support:
                    lQueryParameters.Add(m_LanguageParameter.Key, m_LanguageParameter.Value);
                    lQueryParameters.Add(m_ArticleNumberParameter.Key, m_ArticleNumberParameter.Value);
                    lQueryParameters.Add(m_VersionNumberParameter.Key, m_VersionNumberParameter.Value);
                    // The client_id pair is added only for commercial products; other types send
                    // language, article and version only.
                    switch (ProductType)
                    {
                        case ProductType.Commercial:
                            lQueryParameters.Add(m_ClientIdParameter.Key, m_ClientIdParameter.Value);
                            break;
                    }
                    lCompleteUri = new Uri(CustomerAreaLinkText)
                                        .AppendSubPath(cContactPhpPage)
                                        .AddParameters(lQueryParameters);
                    break;

                case AboutLinkTypes.Mail:
                    lQueryParameters.Add(m_MailToSubjectParameter.Key, m_MailToSubjectParameter.Value);
                    // The body pair is included only for commercial products; others send just the
                    // subject.
                    switch (ProductType)
                    {
                        case ProductType.Commercial:
                            lQueryParameters.Add(m_MailToBodyParameter.Key, m_MailToBodyParameter.Value);
                            break;
                    }
                    lCompleteUri = new Uri(cMailToPrefix + ContactMailText)
                                        .AddParameters(lQueryParameters);
                    // Re-parses the built string with every plus sign turned into a space,
                    // including any literal plus in the address, subject or body.
                    lCompleteUri = new Uri(lCompleteUri.ToString().Replace("+", " "));
                    break;

                default:
                    throw new ArgumentOutOfRangeException("pAboutLinkType", pAboutLinkType, null);
            }

            if (lCompleteUri != null)
                return lCompleteUri.ToString();

            return string.Empty;
        }

        /// <summary>
        /// Returns null when there is no entry assembly or no icon can be extracted from its file;
        /// otherwise it converts the extracted icon to a bitmap.
        /// </summary>
        private static System.Drawing.Image GetAssemblyIcon()
        {
            var lEntryAssembly = System.Reflection.Assembly.GetEntryAssembly();

            if (lEntryAssembly != null)
            {
                var lEntryIcon = System.Drawing.Icon.ExtractAssociatedIcon(lEntryAssembly.Location);

                if (lEntryIcon != null)
                    return lEntryIcon.ToBitmap();
            }

            return null;
        }

        #endregion

        #region fields

        /// <summary>
        /// Each pair holds a query key and its value, fixed in the constructor and read by
        /// BuildCompleteUrl.
        /// </summary>
        private readonly KeyValuePair<string, string> m_LanguageParameter;
        private readonly KeyValuePair<string, string> m_ArticleNumberParameter;
        private readonly KeyValuePair<string, string> m_VersionNumberParameter;
        private readonly KeyValuePair<string, string> m_ArticleGroupIdParameter;
        private readonly KeyValuePair<string, string> m_ClientIdParameter;
        private readonly KeyValuePair<string, string> m_MailToSubjectParameter;
        private readonly KeyValuePair<string, string> m_MailToBodyParameter;

        /// <summary>
        /// Cache behind CustomerAreaLinkText; null until the property is first read.
        /// </summary>
        private Uri m_CustomerAreaLinkText;
        private ICommand m_OpenLinkCommand;
        private ICommand m_CopyLinkCommand;

        #endregion
    }
}
