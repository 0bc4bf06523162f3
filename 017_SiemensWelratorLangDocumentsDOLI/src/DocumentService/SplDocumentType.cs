using System;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Defines document type values.
	/// </summary>
	public enum SplDocumentType
	{
		/// <summary>
		/// An "Any" type that defines an invalid type.
		///	With this document type the documents are stored in the management type folder.
		///	This enum value is intended for test purpose only.
		/// </summary>
		[Obsolete("Usage permitted only in test environment. Warning: With this document type the document type specific sub-folder is omitted.", false)]
		Any = 0,

		/// <summary>
		/// A "Types" document.
		/// </summary>
		Types = 1,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Inline = 2,
		PlcBlock = 3,
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		Current = 4,
		PathForward = 5,
		Program = 6,
	}
}
