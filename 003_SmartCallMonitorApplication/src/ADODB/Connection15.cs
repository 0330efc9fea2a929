using System.Runtime.InteropServices;

namespace ADODB
{
	/// <summary>
	/// Embedded COM interop types that _Connection derives from; the program calls none of their
	/// members.
	/// </summary>
	[ComImport]
	[Guid("00001515-0000-0010-8000-00AA006D2EA4")]
	[TypeIdentifier]
	public interface Connection15 : _ADO
	{
	}

	[ComImport]
	[Guid("00000534-0000-0010-8000-00AA006D2EA4")]
	[TypeIdentifier]
	public interface _ADO
	{
	}
}
