/*
 * Holds the line adapters to be checked for monitoring and compares two lists by their settings
 * rather than by reference.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace SmartCallMonitorApplication.CallMonitorControl
{
  /// <summary>
  /// Zu pruefende Geräte für die Telefonie Überwachung
  /// </summary>
  [Serializable()]
  [System.Xml.Serialization.XmlType("TapiLineAdapterList")]
  public class TapiLineAdapterList : List<TapiLineAdapter>
  {
    /// <summary>
    /// Every adapter here must have a partner in the other list with the same PermanentId and equal
    /// Monitoring and Using. Adapters found only in the other list are not checked, so an empty
    /// list equals any list.
    /// </summary>
    public override bool Equals(object obj)
    {
      TapiLineAdapterList other = obj as TapiLineAdapterList;
      if(other == null)
        return false;
      return this.All(line =>
      {
        var otherLine = other.Find(l => l.PermanentId == line.PermanentId);
        if(otherLine != null)
        {
          if(line.Monitoring != otherLine.Monitoring)
            return false;
          return line.Using == otherLine.Using;
        }
        return false;
      });
    }

    /// <summary>
    /// The hash is the base list's reference-based hash.
    /// </summary>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
  }
}
