/*
 * Looks up a caller on a configurable web directory and fills in the call's contact from the
 * result. ReverseLookup checks the number and international prefix, then puts the number into the
 * Url template. MakeHttpRequest fetches the page, and ParseDetailsPage may follow a details link
 * for TelLocalCh. ParseValue then pulls the name, company and address fields out of the HTML using
 * the configured regex patterns. All settings live in the properties and must be set before
 * ReverseLookup runs. On success the call's contact model gets the names or the company, plus one
 * postal address.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Text.RegularExpressions;
using Jam.ExtensionMethods;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.CallMonitorControl.Helper;

namespace SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup
{
    /// <summary>
    /// LookupOnline
    /// Using regular expression patterns to look up for contact data
    /// </summary>
    public class LookupOnline : CallPluginLookup
    {
        #region Constants

        /// <summary>
        /// These are the group names read from each pattern's match; a pattern without the named
        /// group gives an empty value for that field.
        /// </summary>
        private const string cGroupFirstName = "firstname";
        private const string cGroupLastName = "lastname";
        private const string cGroupCompanyName = "companyname";
        private const string cGroupAddess = "address";
        private const string cGroupStreet = "street";
        private const string cGroupCity = "city";
        private const string cGroupPostalCode = "postalcode";

        #endregion
        #region Member

        private string m_ServiceName;
        private string m_Url;
        /// <summary>
        /// This is in milliseconds, because it is passed to HttpWebRequest.Timeout after being
        /// truncated to int.
        /// </summary>
        private decimal m_Timeout = 1000;
        private string m_PatternCompany;
        private string m_PatternFirstName;
        private string m_PatternLastName;
        private string m_PatternAddress;
        private string m_PatternStreet;
        private string m_PatternCityName;
        private string m_PatternCityRegion;
        private string m_PatternNumberRegion;
        private string m_PatternNumberLocal;
        private string m_InternationalPrefixToParse;
        private bool m_UseNullPrefix;

        #endregion
        #region Enum LookupService

        /// <summary>
        /// Only TelLocalCh gets special handling, in ParseDetailsPage; no other value changes what
        /// this class does.
        /// </summary>
        public enum LookupService
        {
            Oertliche, Telefonbuch, TelLocalCh, Telefonabc, Gevonden, Ixquick
        }

        #endregion
        #region Property

        public string ServiceName
        {
            get { return m_ServiceName; }
            set { m_ServiceName = value; }
        }

        public string Url
        {
            get { return m_Url; }
            set { if (m_Url != value) m_Url = value; }
        }

        public decimal Timeout
        {
            get { return m_Timeout; }
            set { if (m_Timeout != value) m_Timeout = value; }
        }

        public string PatternCompany
        {
            get { return m_PatternCompany; }
            set { m_PatternCompany = value; }
        }

        public string PatternFirstName
        {
            get { return m_PatternFirstName; }
            set { if (m_PatternFirstName != value) m_PatternFirstName = value; }
        }

        public string PatternLastName
        {
            get { return m_PatternLastName; }
            set { if (m_PatternLastName != value) m_PatternLastName = value; }
        }

        public string PatternAddress
        {
            get { return m_PatternAddress; }
            set { if (m_PatternAddress != value) m_PatternAddress = value; }
        }

        public string PatternStreet
        {
            get { return m_PatternStreet; }
            set { if (m_PatternStreet != value) m_PatternStreet = value; }
        }

        public string PatternCityName
        {
            get { return m_PatternCityName; }
            set { if (m_PatternCityName != value) m_PatternCityName = value; }
        }

        public string PatternCityRegion
        {
            get { return m_PatternCityRegion; }
            set { if (m_PatternCityRegion != value) m_PatternCityRegion = value; }
        }

        public string PatternNumberRegion
        {
            get { return m_PatternNumberRegion; }
            set { if (m_PatternNumberRegion != value) m_PatternNumberRegion = value; }
        }

        public string PatternNumberLocal
        {
            get { return m_PatternNumberLocal; }
            set { if (m_PatternNumberLocal != value) m_PatternNumberLocal = value; }
        }

        public string InternationalPrefixToParse
        {
            get { return m_InternationalPrefixToParse; }
            set { m_InternationalPrefixToParse = value; }
        }

        public bool UseNullPrefix
        {
            get { return m_UseNullPrefix; }
            set { m_UseNullPrefix = value; }
        }

        public LookupService Service { get; set; }

        #endregion
        #region Constructor

        public LookupOnline() 
        { 
        }

        #endregion
        #region Member: Methods

        /// <summary>
        /// Decodes the body as ISO-8859-15 whatever charset the response declares. Any failure is
        /// logged and becomes an empty string, which callers read as no result. That includes a
        /// timeout, an error status (GetResponse throws for one) or a Timeout outside int range.
        /// </summary>
        private string MakeHttpRequest(string pUrl)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(pUrl);

                request.UserAgent = ".Net Browser";
                request.Timeout = Decimal.ToInt32(this.Timeout);

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (var strmreader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.GetEncoding("iso-8859-15")))
                {
                    var page = strmreader.ReadToEnd();

                    return page;
                }
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine(ex.ToString());

                return string.Empty;
            }
        }

        public override bool ReverseLookup(Call pCall)
        {
            var bIsGermanCallerNumber = false;
            string page, url, number, firstname, lastname, company;
            Models.ContactData.Address address;

            // A called number of three or fewer characters ends the lookup before any request is
            // made.
            if (pCall.CallInfo.CalledNumber.Length <= 3)
                return false;

            // With a prefix configured, the call must match it either as written or with every
            // zero removed, so a configured 0041 also accepts 41. With no prefix configured, every
            // call passes.
            if (!string.IsNullOrEmpty(this.InternationalPrefixToParse))
            {
                bIsGermanCallerNumber = pCall.CallInfo.InternationalPrefix == this.InternationalPrefixToParse;
                if (pCall.CallInfo.InternationalPrefix.Equals(this.InternationalPrefixToParse.Replace("0", string.Empty)))
                    bIsGermanCallerNumber = true;
            }
            else
                bIsGermanCallerNumber = true;

            if (!bIsGermanCallerNumber)
                return false;

            // Create Url by pattern
            page = string.Empty;
            url = this.Url;

            // A leading zero is added only when it is missing, so 301234 becomes 0301234 while
            // 0301234 stays as it is. Both placeholders get the same value.
            if (this.UseNullPrefix && !pCall.CallInfo.RegionCodeAndLocalNumber.StartsWith("0"))
            {
                url = this.Url.Replace("$CALLER_NUMBER$", "0" + pCall.CallInfo.RegionCodeAndLocalNumber);
                url = url.Replace("$CALLER_ID$", "0" + pCall.CallInfo.RegionCodeAndLocalNumber);
            }
            else
            {
                url = this.Url.Replace("$CALLER_NUMBER$", pCall.CallInfo.RegionCodeAndLocalNumber);
                url = url.Replace("$CALLER_ID$", pCall.CallInfo.RegionCodeAndLocalNumber);
            }

            // An empty page from a failed request still passes through ParseDetailsPage, finds no
            // title and stays empty, so the check below ends the lookup.
            page = MakeHttpRequest(url);

            ParseDetailsPage(this.Service, ref page);

            if (string.IsNullOrEmpty(page))
                return false;

            // parse joined values
            number = ParseValue(this.PatternNumberRegion, page, "area") + ParseValue(this.PatternNumberLocal, page, "local");
         
            // parse separated values
            firstname = string.Empty;
            lastname = string.Empty;
            company = string.Empty;

            // Each field is decoded from HTML entities before its tags are stripped. A field whose
            // pattern is null or does not match becomes empty.
            firstname = ValidationHelper.RemoveHtmlTags(HttpUtility.HtmlDecode(ParseValue(this.PatternFirstName, page, cGroupFirstName)));
            lastname = ValidationHelper.RemoveHtmlTags(HttpUtility.HtmlDecode(ParseValue(this.PatternLastName, page, cGroupLastName)));
            company = ValidationHelper.RemoveHtmlTags(HttpUtility.HtmlDecode(ParseValue(this.PatternCompany, page, cGroupCompanyName)));
            
            // ServiceName must be non-null here or Equals throws. For this service only one kind
            // of result is kept: without a first name the last name is dropped, otherwise the
            // company is.
            if (this.ServiceName.Equals("telefonabc.at"))
            {
                if (string.IsNullOrEmpty(firstname))
                    lastname = string.Empty;
                else
                    company = string.Empty;
            }

            if (string.IsNullOrEmpty(firstname) && string.IsNullOrEmpty(lastname) && string.IsNullOrEmpty(company))
                return false;

            // Only the branch taken writes to the contact: either both names for a person, or the
            // company alone.
            if (company.Length == 0) // Einzelperson
            {
                pCall.ContactModel.FirstName = firstname;
                pCall.ContactModel.LastName = lastname;
            }
            else
            {
                // A company exactly one character longer than first and last name together rejects
                // the hit without touching the contact, e.g. 4 + 4 + 1 = 9 characters.
                if (firstname.Length + lastname.Length + 1 == company.Length)
                    return false;

                pCall.ContactModel.CompanyName = company;
            }

            // Adressdaten des anrufenden Kontaktes ermitteln:
            address = new Models.ContactData.Address();

            // The address is added even if all its fields come out empty, once a name or company
            // has been accepted.
            address.City = ValidationHelper.RemoveHtmlTags(HttpUtility.HtmlDecode(ParseValue(PatternCityName, page, cGroupCity)));
            address.PostalCode = ValidationHelper.RemoveHtmlTags(HttpUtility.HtmlDecode(ParseValue(PatternCityRegion, page, cGroupPostalCode)));
            address.Street = ValidationHelper.RemoveHtmlTags(HttpUtility.HtmlDecode(ParseValue(PatternStreet, page, cGroupStreet)));

            // The country is cloned rather than shared, and only when the call has one.
            if (pCall.Country != null)
                address.Country = pCall.Country.Clone();

            pCall.ContactModel.ContactData.AddPostalAddress(address);

            pCall.ContactModel.LookedUpBy = "LookupOnline";
            return true;
        }

        /// <summary>
        /// Builds a new Regex on every call, so an invalid pattern throws from here into
        /// ReverseLookup without being caught. An empty group name reads the first numbered group.
        /// A failed match or a missing group gives an empty Value, and any other result is trimmed.
        /// </summary>
        private string ParseValue(string pRegExpr, string pSource, string pGroupname)
        {
            if (pSource == null || pRegExpr == null)
                return string.Empty;

            var regex = new Regex(pRegExpr);
            var match = regex.Match(pSource);

            if (match != null)
            {
                if(string.IsNullOrEmpty(pGroupname))
                    return match.Groups[1].Value.Trim();

                return match.Groups[pGroupname].Value.Trim();
            }

            return string.Empty;
        }

        /// <summary>
        /// For TelLocalCh, a title containing Treffer leads to the first details link being
        /// fetched, and that page replaces pSource for the caller to parse. If no link is found,
        /// the empty URL fails inside MakeHttpRequest and pSource becomes empty.
        /// </summary>
        private void ParseDetailsPage(LookupService pService, ref string pSource)
        {
            string linkdetails, title;

            if (pService == LookupService.TelLocalCh)
            {
                var gefundenRegex = @"<title>(?'title'.*\s*)</title>";
                title = ParseValue(gefundenRegex, pSource, "title");

                if (title.Contains("Treffer"))
                {
                    var urlForDetails = @"class=""details-entry-title-link"" href=""(?'details_url'[^""]*)""";
                    linkdetails = ParseValue(urlForDetails, pSource, "details_url");
                    pSource = MakeHttpRequest(linkdetails);
                }
            }
        }
        #endregion
    }
}
