/*
 * Declares COM interface stubs and enums that stand in for the Outlook object model, so the
 * program can automate Outlook without referencing its interop assembly. Each type carries
 * ComImport plus TypeIdentifier, so the runtime matches it to Outlook's own type by GUID or, for
 * the enums, by scope and full name. Access runs Explorer, then its Session, then a NameSpace,
 * whose GetDefaultFolder takes an OlDefaultFolders value and returns a MAPIFolder. ContactItem
 * exposes Attachments, and each Attachment can write itself to disk with SaveAsFile.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	/// <summary>
	/// Embedded COM type stubs for the Outlook objects the program reaches besides those in
	/// Microsoft.Office.Interop.Outlook.cs: the application, its session, folders, item lists,
	/// contacts and attachments. Only the members the program calls are declared.
	/// </summary>
	[ComImport]
	[Guid("00063001-0000-0000-C000-000000000046")]
	[CoClass(typeof(ApplicationClass))]
	[TypeIdentifier]
	public interface Application : _Application
	{
	}

	/// <summary>
	/// The Outlook application object; creating it starts Outlook or attaches to the running one.
	/// </summary>
	[ComImport]
	[Guid("0006F03A-0000-0000-C000-000000000046")]
	public class ApplicationClass
	{
	}

	/// <summary>
	/// An Outlook explorer window, reached here only for the session it belongs to.
	/// </summary>
	[ComImport]
	[Guid("00063003-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	public interface Explorer
	{
		/// <summary>
		/// The getter hands back the session as a COM interface pointer, marshaled as Interface.
		/// </summary>
		NameSpace Session { [return: MarshalAs(UnmanagedType.Interface)] get; }
	}

	/// <summary>
	/// The session object of Outlook; the program uses it to reach the default folders.
	/// </summary>
	[ComImport]
	[Guid("00063002-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	public interface NameSpace
	{
		/// <summary>
		/// The argument is sent to Outlook as its plain number, so it has to be one of Outlook's
		/// own folder constants.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		MAPIFolder GetDefaultFolder([In] OlDefaultFolders FolderType);
	}

	/// <summary>
	/// Declares no members of its own; every member comes from _Items.
	/// </summary>
	[ComImport]
	[Guid("00063041-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	public interface Items : _Items
	{
	}

	/// <summary>
	/// One Outlook contact, with the name, phone, address and mail fields the program reads or
	/// writes.
	/// </summary>
	[ComImport]
	[Guid("00063021-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	public interface ContactItem
	{
		/// <summary>
		/// Each string property crosses COM as a BSTR in both directions; in Outlook, a changed
		/// field reaches the store only when Save is called.
		/// </summary>
		string FirstName { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string LastName { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string CompanyName { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string HomeTelephoneNumber { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string Home2TelephoneNumber { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string BusinessTelephoneNumber { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string Business2TelephoneNumber { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string MobileTelephoneNumber { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		/// <summary>
		/// Only a getter is declared, so the full home address is read here and changed through the
		/// separate parts below.
		/// </summary>
		string HomeAddress { [return: MarshalAs(UnmanagedType.BStr)] get; }

		string HomeAddressStreet { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string HomeAddressPostalCode { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string HomeAddressCity { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string HomeAddressCountry { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		/// <summary>
		/// Read-only like HomeAddress; the business address is changed through its parts.
		/// </summary>
		string BusinessAddress { [return: MarshalAs(UnmanagedType.BStr)] get; }

		string BusinessAddressStreet { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string BusinessAddressPostalCode { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string BusinessAddressCity { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string BusinessAddressCountry { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string Email1Address { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string Email2Address { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string Email3Address { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string CustomerID { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		/// <summary>
		/// Outlook's identifier of the item in its store, so it can only be read.
		/// </summary>
		string EntryID { [return: MarshalAs(UnmanagedType.BStr)] get; }

		Attachments Attachments { [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// Modal true blocks until the user closes the contact window.
		/// </summary>
		void Display([Optional] [In] [MarshalAs(UnmanagedType.Struct)] object Modal);

		/// <summary>
		/// Writes the item, with any changed fields, to its folder in Outlook.
		/// </summary>
		void Save();

		void Delete();
	}

	/// <summary>
	/// One file attached to an Outlook item, such as a contact picture.
	/// </summary>
	[ComImport]
	[Guid("00063007-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	public interface Attachment
	{
		string DisplayName { [return: MarshalAs(UnmanagedType.BStr)] get; }

		/// <summary>
		/// Writes the attachment to the file at Path.
		/// </summary>
		void SaveAsFile([In] [MarshalAs(UnmanagedType.BStr)] string Path);
	}

	/// <summary>
	/// Values are the Outlook constants of the default folders.
	/// </summary>
	[TypeIdentifier("00062FFF-0000-0000-C000-000000000046", "Microsoft.Office.Interop.Outlook.OlDefaultFolders")]
	public enum OlDefaultFolders
	{
		/// <summary>
		/// These numbers are passed to Outlook unchanged, so a member may be added with its Outlook
		/// value but never renumbered.
		/// </summary>
		olFolderSentMail = 5,
		olFolderContacts = 10,
		olFolderJournal = 11,
		olFolderTasks = 13
	}

	/// <summary>
	/// Values are the Outlook constants of the item types that CreateItem makes.
	/// </summary>
	[TypeIdentifier("00062FFF-0000-0000-C000-000000000046", "Microsoft.Office.Interop.Outlook.OlItemType")]
	public enum OlItemType
	{
		/// <summary>
		/// Like OlDefaultFolders, this enum is matched to Outlook's enum by its TypeIdentifier, and
		/// each value travels as its number.
		/// </summary>
		olMailItem = 0,
		olContactItem = 2,
		olTaskItem = 3,
		olJournalItem = 4
	}
}
