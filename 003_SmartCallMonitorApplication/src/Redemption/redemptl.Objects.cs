namespace Redemption
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Redemption types beside those in redemptl.cs, as far as the program names them. The session
    /// is the coclass interface of IRDOSession and shares its GUID; it is created from its ProgID
    /// "Redemption.RDOSession". The other objects are reached through IDispatch, so they carry the
    /// IDispatch interface id and no type identifier.
    /// </summary>
    [ComImport, Guid("E54C5168-AA8C-405F-9C14-A4037302BD9D"), TypeIdentifier]
    public interface RDOSession : IRDOSession
    {
    }

    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface RDOFolder
    {
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }
        string EntryID { [return: MarshalAs(UnmanagedType.BStr)] get; }
        string StoreID { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface RDOFolder2 : RDOFolder
    {
        string FolderPath { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface RDOMail
    {
    }

    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface RDOStores
    {
    }

    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface RDOProfiles
    {
    }

    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface MAPITable
    {
    }

    /// <summary>
    /// Values are the Outlook default-folder constants.
    /// </summary>
    [TypeIdentifier("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoDefaultFolders")]
    public enum rdoDefaultFolders
    {
        olFolderSentMail = 5,
        olFolderContacts = 10,
        olFolderJournal = 11,
        olFolderTasks = 13
    }

    [TypeIdentifier("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoExchangeConnectionMode")]
    public enum rdoExchangeConnectionMode
    {
        olNoExchange = 0
    }
}
