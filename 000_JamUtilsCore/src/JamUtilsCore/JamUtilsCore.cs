using System;
using System.Globalization;
using Jam.JamUtilsCore;

/// <summary>
/// Entry point of the core for the program: it fills <see cref="CoreObject"/> and then calls <see cref="Initialize"/>.
/// </summary>
public static class JamUtilsCore
{
    /// <summary>
    /// The product identity; the same instance that <see cref="Jam.JamUtilsCore.CoreObject"/> reads.
    /// </summary>
    public static CoreInfo CoreObject
    {
        get { return Jam.JamUtilsCore.CoreObject.Current; }
    }

    /// <summary>
    /// Derives the values that follow from those the program has set: short version, product page and mail address.
    /// </summary>
    public static void Initialize()
    {
        CoreInfo lCore = CoreObject;

        if (lCore.Version == null)
            lCore.Version = new Version(1, 0);

        if (String.IsNullOrEmpty(lCore.Product))
            lCore.Product = Jam.IO.Paths.GetDefaultProductName();

        if (String.IsNullOrEmpty(lCore.ProductVarName))
            lCore.ProductVarName = lCore.Product.Replace(" ", String.Empty).ToLowerInvariant();

        lCore.VersionShort = String.Format(CultureInfo.InvariantCulture, "{0}.{1}", lCore.Version.Major, lCore.Version.Minor);

        if (String.IsNullOrEmpty(lCore.ProductPage))
            lCore.ProductPage = JamUtilsCoreObject.Homepage + lCore.ProductVarName + "/";

        if (String.IsNullOrEmpty(lCore.ProductMailAddress))
            lCore.ProductMailAddress = lCore.ProductVarName + "@" + JamUtilsCoreObject.MailDomain;
    }
}
