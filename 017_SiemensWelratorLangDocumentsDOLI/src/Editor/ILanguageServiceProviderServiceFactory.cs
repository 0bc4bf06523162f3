using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.Editor
{
	/// <summary>
	/// Factory contract for retrieving generic services for document processing.
	/// </summary>
	public interface ILanguageServiceProviderServiceFactory
	{
		/// <summary>
		/// Creates the services for document processing.
		/// </summary>
		/// <param name="document">Document for processing.</param>
		/// <returns>Dictionary of service types and their service instances.</returns>
		IDictionary<Type, object> CreateServices(SplDocument document);
	}
}
