using System;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// Calls and contacts as the program holds them once the number parser has split their numbers.
    /// </summary>
    internal static class TestData
    {
        /// <summary>
        /// A German number (country code 49) as the parser leaves it: the number as given, and its
        /// area code and local number.
        /// </summary>
        public static PhoneNumber NewNumber(string pNumber, string pAreaCodeWithoutZero, string pLocalNumber)
        {
            return new PhoneNumber
            {
                Number = pNumber,
                InternationalCode = "49",
                AreaCode = pAreaCodeWithoutZero,
                LocalNumber = pLocalNumber,
                RegionCodeAndLocalNumber = "0" + pAreaCodeWithoutZero + pLocalNumber,
                RegionCodeAndLocalNumberWithoutZero = pAreaCodeWithoutZero + pLocalNumber
            };
        }

        /// <summary>
        /// A contact with a name and one German number.
        /// </summary>
        public static Contact NewContact(string pFirstName, string pLastName, string pAreaCodeWithoutZero, string pLocalNumber)
        {
            var contact = new Contact { FirstName = pFirstName, LastName = pLastName };
            contact.AddPhoneNumber(NewNumber("0" + pAreaCodeWithoutZero + pLocalNumber, pAreaCodeWithoutZero, pLocalNumber));
            return contact;
        }

        /// <summary>
        /// A finished incoming call from the number, started at the given time.
        /// </summary>
        public static Call NewCall(string pNumber, DateTime pStartTime)
        {
            var call = new Call();
            call.CallInfo.CalledNumber = pNumber;
            call.CallInfo.StartTime = pStartTime;
            call.CallInfo.EndTime = pStartTime.AddMinutes(1);
            call.CallInfo.Type = CallInfo.CallType.External;
            call.CallInfo.Direction = CallInfo.CallDirection.Incoming;
            call.CallInfo.Status = CallInfo.CallStatus.Finished;
            call.CallInfo.LineName = "Line 1";
            call.CallInfo.CallingLinePermanentId = 7;
            return call;
        }

        /// <summary>
        /// A repository whose storage was emptied by a previous run.
        /// </summary>
        public static DataRepository EmptyRepository()
        {
            ProgramEnvironment.Prepare();
            var previousRun = new DataRepository();
            previousRun.Calls.Clear();
            previousRun.Contacts.Clear();
            previousRun.SaveCallsPersistent();
            previousRun.SaveContactsPersistent();
            return new DataRepository();
        }
    }
}
