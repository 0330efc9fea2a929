/*
 * COM interop declarations for the Redemption library's MAPI session, item collection, folder
 * enums and event handlers. TypeIdentifier, with a GUID or the library GUID plus the type name,
 * lets the runtime match each type to its counterpart in that type library. Calls dispatch by
 * DispId, with strings as BSTR, optional arguments as VARIANT and returned objects as COM
 * interfaces.
 */
namespace Redemption
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Handler with no arguments; the TypeIdentifier pairs the library GUID with the type's full
    /// name.
    /// </summary>
    [TypeIdentifier("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.IRDOFolderEvents_OnModifiedEventHandler")]
    public delegate void IRDOFolderEvents_OnModifiedEventHandler();

    [TypeIdentifier, DefaultMember("_Item"), ComImport, Guid("F8408EB8-6B65-4704-810C-29795E67C0DD")]
    public interface IRDOItems : IEnumerable
    {
        /// <summary>
        /// Type is an optional VARIANT, so callers can omit it; the new item comes back as an
        /// RDOMail interface.
        /// </summary>
        [DispId(4)][return: MarshalAs(UnmanagedType.Interface)]
        RDOMail Add([Optional, In, MarshalAs(UnmanagedType.Struct)] object Type);
        /// <summary>
        /// The custom marshaler wraps the COM enumerator as a .NET IEnumerator, and new hides
        /// IEnumerable.GetEnumerator, so foreach over IRDOItems walks the COM items.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")][DispId(-4)]
        new IEnumerator GetEnumerator();
        MAPITable MAPITable { [return: MarshalAs(UnmanagedType.Interface)][DispId(13)] get; }
    }



    [TypeIdentifier("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.IRDOItemsEvents_ItemChangeEventHandler")]
    public delegate void IRDOItemsEvents_ItemChangeEventHandler([MarshalAs(UnmanagedType.Interface), In] RDOMail Item);

    [ComImport, Guid("E54C5168-AA8C-405F-9C14-A4037302BD9D"), TypeIdentifier]
    public interface IRDOSession
    {
        bool LoggedOn { [DispId(2)] get; }
        /// <summary>
        /// All six Logon arguments are optional VARIANTs, so any of them can be left out.
        /// </summary>
        [DispId(4)]
        void Logon([Optional, In, MarshalAs(UnmanagedType.Struct)] object ProfileName, [Optional, In, MarshalAs(UnmanagedType.Struct)] object Password, [Optional, In, MarshalAs(UnmanagedType.Struct)] object ShowDialog, [Optional, In, MarshalAs(UnmanagedType.Struct)] object NewSession, [Optional, In, MarshalAs(UnmanagedType.Struct)] object ParentWindowHandle, [Optional, In, MarshalAs(UnmanagedType.Struct)] object NoMail);
        RDOStores Stores { [return: MarshalAs(UnmanagedType.Interface)][DispId(6)] get; }
        [DispId(7)][return: MarshalAs(UnmanagedType.Interface)]
        RDOFolder GetDefaultFolder([In] rdoDefaultFolders FolderType);
        /// <summary>
        /// Finds a message by its BSTR entry ID; the store entry ID and flags are optional
        /// VARIANTs.
        /// </summary>
        [DispId(9)][return: MarshalAs(UnmanagedType.Interface)]
        RDOMail GetMessageFromID([In, MarshalAs(UnmanagedType.BStr)] string EntryIDMessage, [Optional, In, MarshalAs(UnmanagedType.Struct)] object EntryIDStore, [Optional, In, MarshalAs(UnmanagedType.Struct)] object Flags);
        [return: MarshalAs(UnmanagedType.Interface)][DispId(10)]
        RDOFolder GetFolderFromID([In, MarshalAs(UnmanagedType.BStr)] string EntryIDFolder, [Optional, In, MarshalAs(UnmanagedType.Struct)] object EntryIDStore, [Optional, In, MarshalAs(UnmanagedType.Struct)] object Flags);
        [DispId(14)]
        bool CompareEntryIDs([In, MarshalAs(UnmanagedType.BStr)] string EntryID1, [In, MarshalAs(UnmanagedType.BStr)] string EntryID2);
        [DispId(0x12)]
        void Logoff();
        [return: MarshalAs(UnmanagedType.Interface)][DispId(0x60020016)]
        RDOFolder GetFolderFromPath([In, MarshalAs(UnmanagedType.BStr)] string FolderPath);
        RDOProfiles Profiles { [DispId(0x60020018)][return: MarshalAs(UnmanagedType.Interface)] get; }
        rdoExchangeConnectionMode ExchangeConnectionMode { [DispId(0x6002001a)] get; }
        string OutlookVersion { [DispId(0x6002001d)][return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// All five PickFolder arguments are optional VARIANTs, so a call with none is valid.
        /// </summary>
        [DispId(0x60020022)][return: MarshalAs(UnmanagedType.Interface)]
        RDOFolder PickFolder([Optional, In, MarshalAs(UnmanagedType.Struct)] object SelectedFolder, [Optional, In, MarshalAs(UnmanagedType.Struct)] object Caption, [Optional, In, MarshalAs(UnmanagedType.Struct)] object ParentWindow, [Optional, In, MarshalAs(UnmanagedType.Struct)] object Flags, [Optional, In, MarshalAs(UnmanagedType.Struct)] object AllowedFolderType);
    }

    /// <summary>
    /// Values run in order from zero: fkRoot 0, fkGeneric 1, fkSearch 2.
    /// </summary>
    [TypeIdentifier("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoFolderKind"), Guid("37B68245-A15D-49F3-93FA-CEE03DA51BEE")]
    public enum rdoFolderKind
    {
        fkRoot,
        fkGeneric,
        fkSearch
    }

    /// <summary>
    /// Each value is a distinct bit, so values can be OR-combined: pffHideNewButton with
    /// pffNoSizing gives 5.
    /// </summary>
    [TypeIdentifier("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoPickFolderFlags")]
    public enum rdoPickFolderFlags
    {
        pffHideNewButton = 1,
        pffHideParentFolders = 2,
        pffNoSizing = 4,
        pffHidePublicFoldersStore = 8,
        pffShowStoresOnly = 0x10
    }
}
