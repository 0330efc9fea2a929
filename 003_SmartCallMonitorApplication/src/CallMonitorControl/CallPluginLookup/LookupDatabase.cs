/*
 * Fills a call's contact from the first row of a configurable OLE DB query that is keyed on the
 * called number. ReverseLookup opens a connection or reuses the one kept in m_Conn.
 * SetCalledNumberCommand then turns every "[$CalledNumber$]" placeholder in SqlQuery into a
 * positional parameter. The lookup tries the region-code-and-local-number form first and falls
 * back to the raw called number, then maps the row's columns by position onto the contact.
 * SqlQuery and ConnectionString must be set before a lookup, and changing ConnectionString closes
 * an open connection so the next lookup reopens it.
 */
using System;
using System.Linq;
using System.Web;

using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;

using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

using SmartCallMonitorApplication.CallMonitorControl.Helper;

namespace CallMonitorControl.CallPluginLookup
{
    public class LookupDatabase: SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup.CallPluginLookup
    {

        /// <summary>
        /// Query text containing the called-number placeholder; a null value makes
        /// SetCalledNumberCommand throw, which ReverseLookup logs and reports as no match.
        /// </summary>
        private String m_SqlQuery;
        public String SqlQuery
        {
            get { return m_SqlQuery; }
            set 
            {
                if (m_SqlQuery != value)
                {
                    m_SqlQuery = value;
                }
            }
        }

       
        private String m_ConnectionString;
        public String ConnectionString
        {
            get { return m_ConnectionString; }
            set
            {
                // An open connection is closed so that ReverseLookup sees it as not open and
                // reopens it; a closed connection gets the new string assigned in ReverseLookup
                // before Open.
                m_ConnectionString = value;
                if (m_Conn != null)
                {
                    if (m_Conn.State == ConnectionState.Open)
                    {
                        m_Conn.Close();
                        m_Conn.ConnectionString = m_ConnectionString;
                    }
                }
            }
        }
        /// <summary>
        /// Created lazily on the first lookup and kept open across lookups, so later calls reuse
        /// it.
        /// </summary>
        private OleDbConnection m_Conn;


        public override bool ReverseLookup(Call pCall)
        {            
            bool ret = false;
   
            // Numbers of three characters or fewer never reach the database, so a number such as
            // "112" returns false.
            if (pCall.CallInfo.CalledNumber.Length > 3)
            {
                               
                OleDbDataReader reader = null;

                #region ReverseLookup
                try
                {
                    if (m_Conn == null)
                        m_Conn = new OleDbConnection();

                    if (m_Conn.State != ConnectionState.Open)
                    {
                        // Search ContactMatch Entry from regulated "CalledNumber"
                        m_Conn.ConnectionString = m_ConnectionString;
                        m_Conn.Open();
                    }
                    using (var command = m_Conn.CreateCommand())
                    {
                        if (pCall.CallInfo.RegionCodeAndLocalNumber != null)
                        {
                            SetCalledNumberCommand(command, pCall.CallInfo.RegionCodeAndLocalNumber);
                            reader = command.ExecuteReader();
                            // Only the first row is read; any further matching rows are ignored.
                            reader.Read();
                        }
                        // The raw number is tried when there is no regulated form or it matched
                        // nothing; the first reader is closed before the same command runs again
                        // on the connection.
                        if ((reader == null) || (!reader.HasRows))
                        {
                            // Search ContactMatch Entry from original "CalledNumber"
                            SetCalledNumberCommand(command, pCall.CallInfo.CalledNumber);
                            if (reader != null)
                                reader.Close();

                            reader = command.ExecuteReader();
                            reader.Read();
                        }

                        if (reader.HasRows)
                        {
                            // Columns are mapped by position: id, company, first name, last name,
                            // street, postal code, city, country, phone, email. A query returning
                            // four columns sets id through last name and still adds an empty
                            // address.
                            int Count = reader.FieldCount;

                            Address objAddress = new Address();
                            // ContactID
                            if (Count >= 1)
                                pCall.ContactModel.Id = reader.GetValue(0).ToString();
                            // CompanyName
                            if (Count >= 2)
                                pCall.ContactModel.CompanyName = reader.GetValue(1).ToString();

                            // FirstName
                            if (Count >= 3)
                                pCall.ContactModel.FirstName = reader.GetValue(2).ToString();

                            // LastName
                            if (Count >= 4)
                                pCall.ContactModel.LastName = reader.GetValue(3).ToString();

                            // Street
                            if (Count >= 5)
                                objAddress.Street = reader.GetValue(4).ToString();

                            // PostalCode
                            if (Count >= 6)
                                objAddress.PostalCode = reader.GetValue(5).ToString();

                            // City
                            if (Count >= 7)
                                objAddress.City = reader.GetValue(6).ToString();

                            // Country
                            if (Count >= 8)
                                objAddress.Country.Name = reader.GetValue(7).ToString();

                            // Phone
                            if (Count >= 9)
                            {
                                String strPhone = reader.GetValue(8).ToString();
                                pCall.ContactModel.AddPhoneNumber(strPhone);
                            }

                            // Email
                            if (Count >= 10 && !string.IsNullOrWhiteSpace(reader.GetValue(9).ToString()))
                            {
                                Email objEmail = new Email();
                                objEmail.Address = reader.GetValue(9).ToString();
                                pCall.ContactModel.ContactData.EmailAddresses.Add(objEmail);
                            }
                            
                            // Add postal address
                            pCall.ContactModel.ContactData.AddPostalAddress(objAddress);
                            
                            // Set LookedUp Value
                            pCall.ContactModel.LookedUpBy = this.ToString();

                            ret = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in opening, querying or reading is logged and reported as no
                    // match; the connection is left as it is.
                    DebugHelper.WriteLine(ex);
                    ret = false;
                }
                finally
                {
                    // The reader is closed on success, no match and failure alike.
                    if (reader != null)
                        reader.Close();
                }
                #endregion
                
            }
            return ret;
        }

        /// <summary>
        /// Rewrites the query for one number. For "...Phone='[$CalledNumber$]' OR
        /// Mobile=[$CalledNumber$]", the length difference is 32; divided by the 16-character
        /// placeholder, this gives 2 parameters.
        /// </summary>
        private void SetCalledNumberCommand(OleDbCommand command, String calledNumber)
        {
            const String placeholder = "[$CalledNumber$]";
            String query = SqlQuery;
            int count = (query.Length - query.Replace(placeholder, String.Empty).Length) / placeholder.Length;

            // Quoted placeholders lose their quotes so the parameter is not placed inside a string
            // literal; all remaining placeholders become "?".
            command.CommandText = query.Replace("'" + placeholder + "'", "?").Replace(placeholder, "?");
            command.Parameters.Clear();
            for (int i = 0; i < count; i++)
            {
                // Every "?" is bound to the same number; the names only keep parameters distinct,
                // since the "?" markers are positional.
                command.Parameters.AddWithValue("@CalledNumber" + i, calledNumber);
            }
        }
    }
}
