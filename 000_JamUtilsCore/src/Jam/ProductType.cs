namespace Jam
{
    /// <summary>
    /// The kind of product build; decides which editions' links, keys and downloads are offered.
    /// </summary>
    public enum ProductType
    {
        /// <summary>A free product.</summary>
        Free,

        /// <summary>The express edition; it gets no direct download of a new version.</summary>
        Express,

        /// <summary>The professional edition; it downloads the full installer.</summary>
        Professional,

        /// <summary>A commercial product with customer id and licence key.</summary>
        Commercial
    }
}
