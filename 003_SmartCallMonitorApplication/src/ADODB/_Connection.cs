/*
 * Declares a COM interface for an ADO connection whose default member, ConnectionString, is read
 * and written as a BSTR under dispatch ID 0.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace ADODB
{
	[ComImport]
	[DefaultMember("ConnectionString")]
	[Guid("00001550-0000-0010-8000-00AA006D2EA4")]
	[TypeIdentifier]
	public interface _Connection : Connection15, _ADO
	{
		string ConnectionString { [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
	}
}
