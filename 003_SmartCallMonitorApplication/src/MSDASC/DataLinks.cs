using System.Runtime.InteropServices;

namespace MSDASC
{
	/// <summary>
	/// Embedded COM interop type of the OLE DB data-link component (created from its CLSID
	/// 2206CDB2-19C1-11D1-89E0-00C04FD7A829). It is reached through IDispatch.
	/// </summary>
	[ComImport]
	[Guid("00020400-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface DataLinks
	{
		/// <summary>
		/// Shows the data-link dialog and returns the new ADODB connection, or null on cancel.
		/// </summary>
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object PromptNew();
	}
}
