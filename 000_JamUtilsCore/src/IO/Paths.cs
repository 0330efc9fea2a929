using System;
using System.IO;
using System.Reflection;
using Jam.JamUtilsCore;

namespace Jam.IO
{
    /// <summary>
    /// Folders of the product and checks of paths.
    /// </summary>
    public static class Paths
    {
        /// <summary>
        /// Name of the maker's folder below the special folders.
        /// </summary>
        private const string cCompanyFolder = "JAM Software";

        /// <summary>
        /// Returns the product's folder below a special folder, "&lt;folder&gt;\JAM Software\&lt;product&gt;",
        /// and creates it when missing. Before the product name is set, the program's product name is used.
        /// </summary>
        /// <param name="pFolder">The special folder, e.g. ApplicationData.</param>
        /// <returns>The folder.</returns>
        public static string GetProductPath(Environment.SpecialFolder pFolder)
        {
            string lProduct = String.IsNullOrEmpty(CoreObject.Product) ? GetDefaultProductName() : CoreObject.Product;
            string lPath = Path.Combine(Path.Combine(Environment.GetFolderPath(pFolder), cCompanyFolder), lProduct);

            if (!Directory.Exists(lPath))
                Directory.CreateDirectory(lPath);

            return lPath;
        }

        /// <summary>
        /// Returns the folder of the running program.
        /// </summary>
        /// <returns>The folder.</returns>
        public static string GetExecutingAssemblyPath()
        {
            Assembly lAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

            return Path.GetDirectoryName(lAssembly.Location);
        }

        /// <summary>
        /// Tells whether a path is syntactically valid: not empty, no invalid characters, and accepted by the file system API.
        /// </summary>
        /// <param name="pPath">The path.</param>
        /// <returns>True when valid.</returns>
        public static bool IsValid(string pPath)
        {
            if (String.IsNullOrWhiteSpace(pPath) || pPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                return false;

            try
            {
                Path.GetFullPath(pPath);
                return Path.GetFileName(pPath).IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
            }
            catch (Exception lException) when (lException is ArgumentException || lException is NotSupportedException || lException is PathTooLongException || lException is System.Security.SecurityException)
            {
                return false;
            }
        }

        /// <summary>
        /// The product name of the running program (its AssemblyProduct, else its name).
        /// </summary>
        /// <returns>The name.</returns>
        internal static string GetDefaultProductName()
        {
            Assembly lAssembly = Assembly.GetEntryAssembly();

            if (lAssembly == null)
                return "Jam";

            AssemblyProductAttribute lProduct = (AssemblyProductAttribute)Attribute.GetCustomAttribute(lAssembly, typeof(AssemblyProductAttribute));

            return lProduct != null && !String.IsNullOrEmpty(lProduct.Product) ? lProduct.Product : lAssembly.GetName().Name;
        }
    }
}
