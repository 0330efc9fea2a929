using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Jam.ExtensionMethods
{
    /// <summary>
    /// Extension methods for addresses.
    /// </summary>
    public static class UriExtensions
    {
        /// <summary>
        /// Appends a path segment, with exactly one "/" between path and segment.
        /// </summary>
        /// <param name="pUri">The address.</param>
        /// <param name="pSegment">The segment.</param>
        /// <returns>The new address.</returns>
        public static Uri AppendSubPath(this Uri pUri, string pSegment)
        {
            UriBuilder lBuilder = new UriBuilder(pUri);

            lBuilder.Path = lBuilder.Path.TrimEnd('/') + "/" + pSegment.TrimStart('/');

            return lBuilder.Uri;
        }

        /// <summary>
        /// Appends query parameters, URL-encoded (a space becomes "+").
        /// </summary>
        /// <param name="pUri">The address.</param>
        /// <param name="pParameters">Names and values of the parameters.</param>
        /// <returns>The new address.</returns>
        public static Uri AddParameters(this Uri pUri, IDictionary<string, string> pParameters)
        {
            if (pParameters == null || pParameters.Count == 0)
                return pUri;

            string lQuery = String.Join("&", pParameters.Select(p => HttpUtility.UrlEncode(p.Key) + "=" + HttpUtility.UrlEncode(p.Value ?? String.Empty)));
            string lAddress = pUri.AbsoluteUri;

            return new Uri(lAddress + (lAddress.Contains("?") ? "&" : "?") + lQuery);
        }
    }
}
