/*
 * Copies an object graph by reflection, recursing through arrays and every instance field,
 * including fields declared on base types. One map from each original to its copy is passed
 * through all recursive calls, so an object reached twice, or a cycle, maps to a single clone.
 * Strings and value-type fields are carried over as they are.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using System.Windows;
using System.Xml.Serialization;

namespace SmartCallMonitorApplication.CallMonitorControl.Helper {
  public static class CloneObjectHelper {

    /// <summary>
    /// Each public call starts a fresh original-to-copy map, so clones from separate calls share no
    /// objects.
    /// </summary>
    public static T DeepClone<T>(this T pOriginal, params object[] pArgs) {
      return DeepClone(pOriginal, new Dictionary<object, object>(), pArgs);
    }

    // Deep clone
    private static T DeepClone<T>(this T pOriginal, Dictionary<object, object> pCopies, params object[] pArgs) {
      T lCloned;
      Type lTypeToReflect = pOriginal.GetType();
      if (pOriginal is string)
        return pOriginal;

      #region
      // Returning the copy already made ends recursion on cycles.
      if (pCopies.TryGetValue(pOriginal, out object lRetval))
        return (T) lRetval;
      #endregion

      #region array
      if (lTypeToReflect.IsArray) {
        Type lArrayType = lTypeToReflect.GetElementType();
        Array lOriginal = pOriginal as Array;
        Array lClone = lOriginal.Clone() as Array;
        pCopies.Add(pOriginal, lClone);

        // The shallow Array.Clone already copied value-type elements, so only reference elements
        // need recursion.
        if (!lArrayType.IsValueType) {
          int[] lDimensions = new int[lTypeToReflect.GetArrayRank()];

          for (int lI = 0; lI < lDimensions.Length; lI++)
            lDimensions[lI] = lOriginal.GetLength(lI);

          int[] lIndicies = new int[lDimensions.Length];
          int lP = lDimensions.Length - 1;

          // Guards against reading index zero of an empty array, which would throw.
          if (lOriginal.Length > 0) {
            do {
              Object lTemp = lOriginal.GetValue(lIndicies);
              if (lTemp != null)
                lClone.SetValue(DeepClone(lTemp, pCopies), lIndicies);
            } while (Increment(lIndicies, lDimensions, lP));
          }
        }

        lCloned = (T) (object) lClone;
        return lCloned;
      }
      #endregion

      // Recursive calls pass an empty argument list, so nested objects need a parameterless
      // constructor.
      lCloned = (T) Activator.CreateInstance(lTypeToReflect, pArgs);
      // The clone is added before its fields are copied, so a field pointing back to this object
      // finds it.
      pCopies.Add(pOriginal, lCloned);

      FieldInfo[] lFieldInfos = GetInstanceFields(lTypeToReflect);

      for (int lI = 0; lI < lFieldInfos.Length; lI++) {
        FieldInfo lFieldInfo = lFieldInfos[lI];
        Object lNewValue = lFieldInfo.GetValue(pOriginal);
        Type lFieldType = lFieldInfo.FieldType;

        #region IList
        if (lNewValue != null && typeof(System.Collections.IList).IsAssignableFrom(lFieldType)) {
          Type lListType = lFieldType.IsGenericType ? lFieldType.GetGenericArguments()[0] : lFieldType.GetElementType();
          // A List<object> is copied into a new list, which the recursive call below then clones
          // again.
          if (lNewValue is List<object> lObjectList)
            lNewValue = CloneList(lObjectList);
        }
        #endregion

        if (lNewValue != null && !lFieldType.IsValueType && lFieldType != typeof(string))
          lNewValue = DeepClone(lNewValue, pCopies);

        lFieldInfo.SetValue(lCloned, lNewValue);
      }

      return lCloned;
    }

    private static FieldInfo[] GetInstanceFields(Type pType) {
      List<FieldInfo> lFields = new List<FieldInfo>();
      // Walking base types with DeclaredOnly also collects private base-class fields.
      for (Type lType = pType; lType != null; lType = lType.BaseType)
        lFields.AddRange(lType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
      return lFields.ToArray();
    }

    private static List<T> CloneList<T>(List<T> pOriginal) {
      List<T> lClone = new List<T>();

      foreach (T blubb in pOriginal)
        lClone.Add(blubb);

      return lClone;

    }

    // Increment
    private static bool Increment(int[] pIndicies, int[] pLengths, int pP) {
      // Advances the indices like an odometer, with the last dimension moving fastest. For lengths
      // [2,3], [0,2] becomes [1,0]. From [1,2], position 0 reaches 2, the call for position -1
      // returns false, and iteration ends.
      if (pP <= -1)
        return false;

      pIndicies[pP]++;
      if (pIndicies[pP] < pLengths[pP])
        return true;

      if (Increment(pIndicies, pLengths, pP - 1)) {
        pIndicies[pP] = 0;
        return true;
      }
      return false;
    }
  }
}
