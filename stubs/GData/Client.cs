// Stand-in for the Google GData .NET client, namespace Google.GData.Client (OAuth 2 sign-in, request settings, feeds).
// No network: the token exchange is checked against the stand-in's own store (Google.GData.Contacts.ContactsStore).

using System;
using System.Collections.Generic;
using Google.GData.Contacts;

namespace Google.GData.Client
{
    /// <summary>
    /// The OAuth 2 parameters of a sign-in: client, scope, access code and the tokens it gives.
    /// </summary>
    public class OAuth2Parameters
    {
        /// <summary>The client id.</summary>
        public string ClientId { get; set; }

        /// <summary>The client secret.</summary>
        public string ClientSecret { get; set; }

        /// <summary>Where the authorization answer goes.</summary>
        public string RedirectUri { get; set; }

        /// <summary>The access asked for.</summary>
        public string Scope { get; set; }

        /// <summary>Whether the consent page is shown again ("force").</summary>
        public string ApprovalPrompt { get; set; }

        /// <summary>The code the user got on the consent page.</summary>
        public string AccessCode { get; set; }

        /// <summary>The access token given for the access code.</summary>
        public string AccessToken { get; set; }

        /// <summary>The refresh token given for the access code.</summary>
        public string RefreshToken { get; set; }
    }

    /// <summary>
    /// OAuth 2 helpers: the consent page address and the exchange of an access code for tokens.
    /// </summary>
    public static class OAuthUtil
    {
        /// <summary>
        /// The consent page of the stand-in's sign-in, on this machine.
        /// </summary>
        private const string cAuthorizationEndpoint = "http://127.0.0.1/o/oauth2/auth";

        /// <summary>
        /// The address of the consent page for the parameters.
        /// </summary>
        public static string CreateOAuth2AuthorizationUrl(OAuth2Parameters pParameters)
        {
            string url = cAuthorizationEndpoint
                + "?response_type=code"
                + "&client_id=" + Uri.EscapeDataString(pParameters.ClientId ?? String.Empty)
                + "&redirect_uri=" + Uri.EscapeDataString(pParameters.RedirectUri ?? String.Empty)
                + "&scope=" + Uri.EscapeDataString(pParameters.Scope ?? String.Empty);
            if (!String.IsNullOrEmpty(pParameters.ApprovalPrompt))
            {
                url += "&approval_prompt=" + Uri.EscapeDataString(pParameters.ApprovalPrompt);
            }
            return url;
        }

        /// <summary>
        /// Exchanges the access code for an access token and a refresh token; an InvalidCredentialsException when the
        /// code is empty or not one the store accepts.
        /// </summary>
        public static void GetAccessToken(OAuth2Parameters pParameters)
        {
            if (String.IsNullOrEmpty(pParameters.AccessCode) || !ContactsStore.AcceptsAccessCode(pParameters.AccessCode))
            {
                throw new InvalidCredentialsException("Invalid access code.");
            }
            pParameters.AccessToken = ContactsStore.AccessTokenPrefix + pParameters.AccessCode;
            pParameters.RefreshToken = ContactsStore.RefreshTokenPrefix + pParameters.AccessCode;
        }
    }

    /// <summary>
    /// The application name and sign-in that requests are made with.
    /// </summary>
    public class RequestSettings
    {
        /// <summary>
        /// Creates request settings for the application with the OAuth 2 parameters.
        /// </summary>
        public RequestSettings(string pApplicationName, OAuth2Parameters pParameters)
        {
            ApplicationName = pApplicationName;
            OAuth2Parameters = pParameters;
        }

        /// <summary>The application name.</summary>
        public string ApplicationName { get; private set; }

        /// <summary>The sign-in parameters.</summary>
        public OAuth2Parameters OAuth2Parameters { get; private set; }
    }

    /// <summary>
    /// A feed of entries.
    /// </summary>
    public class Feed<T>
    {
        private readonly List<T> m_Entries;

        internal Feed(IEnumerable<T> pEntries)
        {
            m_Entries = new List<T>(pEntries);
        }

        /// <summary>The entries of the feed.</summary>
        public IEnumerable<T> Entries
        {
            get { return m_Entries; }
        }

        /// <summary>Whether enumerating the entries fetches further pages; the stand-in's feed has one page.</summary>
        public bool AutoPaging { get; set; }
    }

    /// <summary>
    /// The sign-in was refused.
    /// </summary>
    public class InvalidCredentialsException : Exception
    {
        /// <summary>
        /// Creates the exception with its message.
        /// </summary>
        public InvalidCredentialsException(string pMessage) : base(pMessage)
        {
        }
    }
}
