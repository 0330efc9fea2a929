/*
 * Declares COM interfaces for driving Outlook: an application object that creates items and hands
 * out namespaces and explorers, folders that expose their item collections, and mail, journal and
 * task items with the properties and methods callers use. Every interface here carries ComImport,
 * a Guid and TypeIdentifier, so the runtime treats it as equivalent to the COM type with that
 * GUID. Members carry their dispatch identifiers in DispId. CreateItem, Add and Find return plain
 * objects marshalled as IDispatch, which the caller casts to the item interface it expects.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	[ComImport]
	[DefaultMember("Item")]
	[Guid("0006303C-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	public interface Attachments : IEnumerable
	{
		/// <summary>
		/// Source is passed as a VARIANT; Type, Position and DisplayName are optional VARIANT
		/// arguments and may be omitted.
		/// </summary>
		[DispId(101)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Attachment Add([In] [MarshalAs(UnmanagedType.Struct)] object Source, [Optional] [In] [MarshalAs(UnmanagedType.Struct)] object Type, [Optional] [In] [MarshalAs(UnmanagedType.Struct)] object Position, [Optional] [In] [MarshalAs(UnmanagedType.Struct)] object DisplayName);
	}

	[ComImport]
	[Guid("00063006-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	public interface MAPIFolder
	{
		/// <summary>
		/// Returns the folder's item collection, on which Add and Find operate.
		/// </summary>
		Items Items { [DispId(12544)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(12548)]
		void Display();
	}

	[ComImport]
	[Guid("00063001-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	public interface _Application
	{
		[DispId(273)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Explorer ActiveExplorer();

		/// <summary>
		/// The OlItemType argument chooses the kind of item, and the returned IDispatch object must
		/// be cast to the matching item interface, such as _MailItem or _TaskItem.
		/// </summary>
		[DispId(266)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object CreateItem([In] OlItemType ItemType);

		/// <summary>
		/// The namespace type is passed by name as a BSTR string.
		/// </summary>
		[DispId(272)]
		[return: MarshalAs(UnmanagedType.Interface)]
		NameSpace GetNamespace([In] [MarshalAs(UnmanagedType.BStr)] string Type);
	}

	[ComImport]
	[TypeIdentifier]
	[Guid("00063041-0000-0000-C000-000000000046")]
	[DefaultMember("Item")]
	public interface _Items : IEnumerable
	{
		[DispId(95)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object Add([Optional] [In] [MarshalAs(UnmanagedType.Struct)] object Type);

		/// <summary>
		/// The filter is passed as a BSTR string and the match comes back as an untyped IDispatch
		/// object.
		/// </summary>
		[DispId(98)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object Find([In] [MarshalAs(UnmanagedType.BStr)] string Filter);
	}

	[ComImport]
	[Guid("00063022-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	public interface _JournalItem
	{
		/// <summary>
		/// Body uses dispatch ID 37120 on journal, mail and task items alike, and Subject likewise
		/// shares ID 55.
		/// </summary>
		string Body
		{
			[DispId(37120)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(37120)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		string Companies
		{
			[DispId(34107)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(34107)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		string Subject
		{
			[DispId(55)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(55)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// Modal is an optional VARIANT argument and may be left out.
		/// </summary>
		[DispId(61606)]
		void Display([Optional] [In] [MarshalAs(UnmanagedType.Struct)] object Modal);

		[DispId(61512)]
		void Save();

		int Duration
		{
			[DispId(34567)]
			get;
			[DispId(34567)]
			[param: In]
			set;
		}

		string Type
		{
			[DispId(34560)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(34560)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// A DateTime parameter or return value on a COM interface is marshalled by default as an
		/// OLE Automation DATE.
		/// </summary>
		DateTime Start
		{
			[DispId(34566)]
			get;
			[DispId(34566)]
			[param: In]
			set;
		}
	}

	[ComImport]
	[Guid("00063034-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	public interface _MailItem
	{
		Attachments Attachments
		{
			[DispId(63509)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		string Body
		{
			[DispId(37120)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(37120)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		string Subject
		{
			[DispId(55)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(55)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(61606)]
		void Display([Optional] [In] [MarshalAs(UnmanagedType.Struct)] object Modal);

		/// <summary>
		/// Recipients are read and written as a single BSTR string.
		/// </summary>
		string To
		{
			[DispId(3588)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(3588)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(61557)]
		void Send();
	}

	[ComImport]
	[TypeIdentifier]
	[Guid("00063035-0000-0000-C000-000000000046")]
	public interface _TaskItem
	{
		string Body
		{
			[DispId(37120)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(37120)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		string Subject
		{
			[DispId(55)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(55)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(61606)]
		void Display([Optional] [In] [MarshalAs(UnmanagedType.Struct)] object Modal);

		[DispId(61512)]
		void Save();

		/// <summary>
		/// By default, a bool on a COM interface is marshalled as a VARIANT_BOOL.
		/// </summary>
		bool ReminderSet
		{
			[DispId(34051)]
			get;
			[DispId(34051)]
			[param: In]
			set;
		}
	}
}
