using System;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Features that can be applied to a document service instance on initialization.
	/// </summary>
	[Flags]
	public enum DocumentServiceFeatures
	{
		/// <summary>
		/// No specific features are required.
		/// </summary>
		None = 0,

		/// <summary>
		/// Document name validation is enabled.
		/// </summary>
		NameValidation = 1,

		/// <summary>
		/// Thread synchronization for document service access is enabled.
		/// </summary>
		ThreadSynchronization = 2
	}
}
