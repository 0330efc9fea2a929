/*
 * Supplies fixed product identity values through read-only static properties, all filled once by
 * the static constructor on first access. The version comes from the executing assembly's name,
 * while the name, lowercase variant and article number are literals. The edition label is set by
 * Conditional methods, and ReleaseFree is defined above, so the ConditionalFreeware call survives
 * compilation.
 */
#define ReleaseFree

using System;
using System.Diagnostics;
using System.Reflection;

namespace SmartCallMonitorApplication.Core
{
    public static class ProductInfo
    {
        #region Fields

        private static Version m_Version;
        private static string m_ProductName;
        private static string m_ProductVarName;
        private static int m_ArticleNumber;
        private static string m_Edition;

        #endregion Fields

        #region Properties

        public static Version Version
        {
            get { return m_Version; }
        }

        public static string ProductName
        {
            get { return m_ProductName; }
        }

        public static string ProductVarName
        {
            get { return m_ProductVarName; }
        }

        public static int ArticleNumber
        {
            get { return m_ArticleNumber; }
        }
        
        public static string Edition
        {
            get { return m_Edition; }
        }

        #endregion Properties

        #region Constructors

        static ProductInfo()
        {
            // The version comes from the assembly's metadata, so it follows whatever
            // AssemblyVersion the build stamps rather than a literal in this class.
            AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
            m_Version = assemblyName.Version;
            m_ProductName = "SmartCallMonitor";
            m_ProductVarName = "smartcallmonitor";
            m_ArticleNumber = 650;
            // This is the only edition call in the constructor, so Edition ends up as "Freeware
            // Edition".
            ConditionalFreeware();
        }

        #endregion Constructors

        #region Methods

        #region Edition

        [Conditional("InHouse")]
        private static void ConditionalInternal()
        {
            m_Edition = "InHouse Edition";
        }

        [Conditional("ReleaseFull")]
        private static void ConditionalFull()
        {
            m_Edition = "Custom Edition";
        }

        /// <summary>
        /// The compiler keeps calls to this method only where ReleaseFree is defined. Without the
        /// #define at the top, the constructor's call disappears and Edition stays null.
        /// </summary>
        [Conditional("ReleaseFree")]
        private static void ConditionalFreeware()
        {
            m_Edition = "Freeware Edition";
        }

        [Conditional("DEBUG")]
        private static void ConditionalDebug()
        {
            m_Edition = "Debug Edition";
        }

        #endregion Edition

        #endregion Methods
    }
}
