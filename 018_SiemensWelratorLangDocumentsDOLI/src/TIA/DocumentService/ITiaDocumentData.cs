using System.Collections.Generic;
using System.IO;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService
{
	/// <summary>
	/// Represents the basic document data.
	/// </summary>
	public interface ITiaDocumentData : IBusinessLogicObject
	{
		/// <summary>
		/// Gets or sets the document name.
		/// </summary>
		/// <value>The document name.</value>
		string Name { get; set; }

		/// <summary>
		/// Gets the document path.
		/// </summary>
		/// <value>The document path.</value>
		IReadOnlyList<string> Path { get; }

		/// <summary>
		/// Gets the document data.
		/// </summary>
		/// <value>The document data.</value>
		Stream Content { get; }

		/// <summary>
		/// Gets the fingerprint container.
		/// </summary>
		/// <value>The fingerprint container.</value>
		IFingerprintContainer FingerprintContainer { get; }
	}
}
