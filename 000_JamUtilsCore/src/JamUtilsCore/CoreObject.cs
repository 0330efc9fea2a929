using System;
using System.Drawing;

namespace Jam.JamUtilsCore
{
    /// <summary>
    /// Read access to the identity of the running product.
    /// </summary>
    public static class CoreObject
    {
        /// <summary>
        /// The one instance that holds the values; the global <c>JamUtilsCore.CoreObject</c> returns it.
        /// </summary>
        internal static readonly CoreInfo Current = new CoreInfo();

        /// <summary>
        /// The product name.
        /// </summary>
        public static string Product { get { return Current.Product; } }

        /// <summary>
        /// The kind of product build.
        /// </summary>
        public static ProductType ProductType { get { return Current.ProductType; } }

        /// <summary>
        /// The full version of the product.
        /// </summary>
        public static Version Version { get { return Current.Version; } }

        /// <summary>
        /// The short version, "Major.Minor".
        /// </summary>
        public static string VersionShort { get { return Current.VersionShort; } }

        /// <summary>
        /// The edition name.
        /// </summary>
        public static string Edition { get { return Current.Edition; } }

        /// <summary>
        /// The absolute address of the product page.
        /// </summary>
        public static string ProductPage { get { return Current.ProductPage; } }

        /// <summary>
        /// The mail address for the product.
        /// </summary>
        public static string ProductMailAddress { get { return Current.ProductMailAddress; } }

        /// <summary>
        /// The product image, or null.
        /// </summary>
        public static Image Image { get { return Current.Image; } }

        /// <summary>
        /// The article number of the product.
        /// </summary>
        public static int ArticleNumber { get { return Current.ArticleNumber; } }

        /// <summary>
        /// The article group of the product.
        /// </summary>
        public static int ArticleGroupId { get { return Current.ArticleGroupId; } }
    }
}
