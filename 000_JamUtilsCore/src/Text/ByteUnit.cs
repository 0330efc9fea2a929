namespace Jam.Text
{
    /// <summary>
    /// Units of a byte count.
    /// </summary>
    public enum ByteUnit
    {
        /// <summary>Bytes.</summary>
        Byte,
        /// <summary>Kilobytes (1024 bytes).</summary>
        KB,
        /// <summary>Megabytes (1024 KB).</summary>
        MB,
        /// <summary>Gigabytes (1024 MB).</summary>
        GB
    }
}
