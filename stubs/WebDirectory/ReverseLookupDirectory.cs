// Stand-in for a reverse-lookup web directory (the program's online lookup, default service "dasOertliche.de"): a small
// working HTTP server on 127.0.0.1 that the tests start and stop. It answers a reverse search for the number in the query
// parameter "ph" from the entries of its data file, in the page form that the service's default patterns read (name in
// <span class=""> of the "name " link, street, postal code and city in <address>); an unknown number gets the
// no-result page.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace WebDirectory
{
    /// <summary>
    /// One entry of the directory.
    /// </summary>
    public class DirectoryEntry
    {
        /// <summary>The phone number as written in the data file.</summary>
        public string Number { get; set; }

        /// <summary>The name of the person or company.</summary>
        public string Name { get; set; }

        /// <summary>Street and house number.</summary>
        public string Street { get; set; }

        /// <summary>The postal code.</summary>
        public string PostalCode { get; set; }

        /// <summary>The city.</summary>
        public string City { get; set; }
    }

    /// <summary>
    /// A reverse-lookup web directory listening on 127.0.0.1.
    /// </summary>
    public class ReverseLookupDirectory
    {
        #region Fields

        /// <summary>
        /// The directory's pages are sent in ISO-8859-15, which the program reads them as.
        /// </summary>
        private static readonly Encoding cEncoding = Encoding.GetEncoding("iso-8859-15");

        private readonly List<DirectoryEntry> m_Entries;
        private HttpListener m_Listener;
        private Thread m_ServeThread;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the directory from its data file: one entry a line, "number;name;street;postal code;city" in UTF-8;
        /// empty lines and lines starting with '#' are skipped.
        /// </summary>
        public ReverseLookupDirectory(string pDataFilePath)
        {
            m_Entries = File.ReadAllLines(pDataFilePath, Encoding.UTF8)
                .Where(line => line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
                .Select(line => line.Split(';'))
                .Select(fields => new DirectoryEntry
                {
                    Number = fields[0].Trim(),
                    Name = Field(fields, 1),
                    Street = Field(fields, 2),
                    PostalCode = Field(fields, 3),
                    City = Field(fields, 4)
                })
                .ToList();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The port the directory listens on, once started.
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// The address of a reverse search, with the placeholder $CALLER_NUMBER$ that the program's URL setting uses.
        /// </summary>
        public string SearchUrl
        {
            get { return "http://127.0.0.1:" + Port + "/Controller?action=SUCHEN&ph=$CALLER_NUMBER$"; }
        }

        /// <summary>
        /// The entries of the directory.
        /// </summary>
        public IList<DirectoryEntry> Entries
        {
            get { return m_Entries; }
        }

        #endregion

        #region Start and stop

        /// <summary>
        /// Starts answering on 127.0.0.1 at the given port; 0 picks a free port (see Port).
        /// </summary>
        public void Start(int pPort = 0)
        {
            Port = pPort != 0 ? pPort : FreePort();
            m_Listener = new HttpListener();
            m_Listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            m_Listener.Start();
            m_ServeThread = new Thread(Serve) { IsBackground = true, Name = "WebDirectory" };
            m_ServeThread.Start();
        }

        /// <summary>
        /// Stops answering.
        /// </summary>
        public void Stop()
        {
            if (m_Listener == null)
            {
                return;
            }
            m_Listener.Close();
            m_ServeThread.Join();
            m_Listener = null;
        }

        #endregion

        #region Requests

        /// <summary>
        /// Answers requests until the listener stops.
        /// </summary>
        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }

                try
                {
                    DirectoryEntry entry = Find(context.Request.QueryString["ph"]);
                    byte[] body = cEncoding.GetBytes(entry != null ? ResultPage(entry) : NoResultPage());
                    context.Response.ContentType = "text/html; charset=iso-8859-15";
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (HttpListenerException)
                {
                    // The client went away before the answer was sent.
                }
                catch (IOException)
                {
                    // The client went away before the answer was sent.
                }
            }
        }

        /// <summary>
        /// The entry with the number, compared by digits without leading zeros; null when there is none.
        /// </summary>
        private DirectoryEntry Find(string pNumber)
        {
            string wanted = Digits(pNumber);
            if (wanted.Length == 0)
            {
                return null;
            }
            return m_Entries.FirstOrDefault(entry => Digits(entry.Number) == wanted);
        }

        /// <summary>
        /// The result page for one entry: the name in the entry's link, street, postal code and city in its address,
        /// each on its own line.
        /// </summary>
        private static string ResultPage(DirectoryEntry pEntry)
        {
            return "<html>\n<head><title>Rückwärtssuche: Ergebnis</title></head>\n<body>\n"
                + "<div class=\"hit\">\n"
                + "<a href=\"/Controller?action=DETAIL\" class=\"name \"><span class=\"\">" + Html(pEntry.Name) + "</span></a>\n"
                + "<address>\n"
                + Html(pEntry.Street) + ", " + Html(pEntry.PostalCode) + " <span class=\"\">" + Html(pEntry.City) + "</span>\n"
                + "</address>\n"
                + "</div>\n</body>\n</html>\n";
        }

        /// <summary>
        /// The page for a number the directory does not know.
        /// </summary>
        private static string NoResultPage()
        {
            return "<html>\n<head><title>Rückwärtssuche: kein Ergebnis</title></head>\n<body>\n"
                + "<p class=\"noresult\">Zu dieser Nummer wurde kein Eintrag gefunden.</p>\n"
                + "</body>\n</html>\n";
        }

        #endregion

        #region Helpers

        private static string Field(string[] pFields, int pIndex)
        {
            return pIndex < pFields.Length ? pFields[pIndex].Trim() : string.Empty;
        }

        private static string Digits(string pNumber)
        {
            return new string((pNumber ?? string.Empty).Where(char.IsDigit).ToArray()).TrimStart('0');
        }

        private static string Html(string pText)
        {
            return WebUtility.HtmlEncode(pText);
        }

        /// <summary>
        /// A port on 127.0.0.1 that is free now.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        #endregion
    }
}
