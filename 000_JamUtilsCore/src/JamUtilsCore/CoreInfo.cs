using System;
using System.Drawing;

namespace Jam.JamUtilsCore
{
    /// <summary>
    /// The identity of the running product. The program fills it through the global
    /// <c>JamUtilsCore.CoreObject</c>; every other part reads it through the static <see cref="CoreObject"/>.
    /// </summary>
    public class CoreInfo
    {
        /// <summary>
        /// The kind of product build.
        /// </summary>
        public ProductType ProductType { get; set; }

        /// <summary>
        /// The full version of the product.
        /// </summary>
        public Version Version { get; set; }

        /// <summary>
        /// The short version, "Major.Minor"; set by <c>JamUtilsCore.Initialize</c>.
        /// </summary>
        public string VersionShort { get; set; }

        /// <summary>
        /// The edition name shown in the about panel.
        /// </summary>
        public string Edition { get; set; }

        /// <summary>
        /// The product name in lower case without spaces, used in addresses (e.g. "smartcallmonitor").
        /// </summary>
        public string ProductVarName { get; set; }

        /// <summary>
        /// The product name (e.g. "SmartCallMonitor").
        /// </summary>
        public string Product { get; set; }

        /// <summary>
        /// The article number of the product.
        /// </summary>
        public int ArticleNumber { get; set; }

        /// <summary>
        /// The article group of the product.
        /// </summary>
        public int ArticleGroupId { get; set; }

        /// <summary>
        /// The absolute address of the product page; set by <c>JamUtilsCore.Initialize</c>.
        /// </summary>
        public string ProductPage { get; set; }

        /// <summary>
        /// The mail address for the product; set by <c>JamUtilsCore.Initialize</c>.
        /// </summary>
        public string ProductMailAddress { get; set; }

        /// <summary>
        /// The product image, or null to use the program's icon.
        /// </summary>
        public Image Image { get; set; }
    }
}
