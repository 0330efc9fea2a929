/*
 * Loads country records from a semicolon-separated data file beside the executable into two static
 * lookup tables, then resolves a call's international prefix to a country. Init must run before
 * LookupCountry, otherwise every lookup misses and returns false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Jam.ExtensionMethods;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.ContactData;
using SmartCallMonitorApplication.CallMonitorControl.Helper;

namespace SmartCallMonitorApplication {
  public class CountryHelper {
    public static readonly Dictionary<string, Country> cCountryPhonePrefixDict = new Dictionary<string, Country>();
    public static readonly Dictionary<string, string> cCountryNameToIsoDict = new Dictionary<string, string>();

    public static void Init() {
      DirectoryInfo lDataDirInfo = new DirectoryInfo(Path.Combine(SettingsHelper.ExecutablePath, "Data"));
      // A missing directory or file, or a row with fewer than four columns, throws here and is
      // only logged. Rows read before the failure stay loaded.
      try {
        FileInfo[] lDataFileInfoArr = lDataDirInfo.GetFiles("CountryData.data");
        LoadFromCsvFile(lDataFileInfoArr[0]);
      } catch (Exception pEx) {
        DebugHelper.WriteLine(pEx.Message);
      }
    }

    // load from file
    private static void LoadFromCsvFile(FileInfo pFileInfo) {
      using (StreamReader lStreamReader = new StreamReader(pFileInfo.FullName, Encoding.Default)) {
        string lDataRow;
        string lPrefix = string.Empty;
        while ((lDataRow = lStreamReader.ReadLine()) != null) {
          string[] lDataList = lDataRow.Split(';');

          // A row is skipped only when its prefix equals the previous row's, so repeated prefixes
          // must be adjacent. Otherwise Add throws and loading stops.
          if (lPrefix != lDataList[0]) { 
            lPrefix = lDataList[0];

            Country lCountry = new Country();
            lCountry.IsoCode = lDataList[1];
            // Column 3 is the display name under the de-DE culture and column 2 otherwise. Both
            // names map to the ISO code, and the first occurrence is kept.
            lCountry.Name = System.Globalization.CultureInfo.CurrentCulture.Equals(System.Globalization.CultureInfo.GetCultureInfo("de-DE")) ? lDataList[3] : lDataList[2];
            cCountryPhonePrefixDict.Add(lDataList[0], lCountry);

            if (!cCountryNameToIsoDict.ContainsKey(lDataList[2])) {
              cCountryNameToIsoDict.Add(lDataList[2], lDataList[1]);
            }
            if (!cCountryNameToIsoDict.ContainsKey(lDataList[3])) {
              cCountryNameToIsoDict.Add(lDataList[3], lDataList[1]);
            }

          }
        }
      }
    }

    public static bool LookupCountry(Call pCall) {
      try {
        // A prefix missing from the table throws KeyNotFoundException, which is logged and becomes
        // a false result.
        pCall.Country = CountryHelper.cCountryPhonePrefixDict[pCall.CallInfo.InternationalPrefix].Clone();
        return true;
      } catch (System.Collections.Generic.KeyNotFoundException lEx) {
        DebugHelper.WriteLine("Country with phone prefix " + pCall.CallInfo.InternationalPrefix + " not found in dictionary.");
        DebugHelper.WriteLine(lEx, DebugHelper.LogLevel.Error);
      } catch (Exception lEx) {
        DebugHelper.WriteLine(lEx, DebugHelper.LogLevel.Error);
      }
      return false;
    }
  }
}
