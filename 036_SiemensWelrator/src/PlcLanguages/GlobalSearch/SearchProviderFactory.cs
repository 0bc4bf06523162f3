namespace Siemens.Welrator.PlcLanguages.GlobalSearch
{
	using System;
	using Siemens.Automation.Basics.Browsing;
	using Siemens.Automation.SearchReplace.BL;

	/// <summary>
	/// Makes the search providers of PLC blocks for the global search.
	/// </summary>
	public static class SearchProviderFactory
	{
		/// <summary>
		/// The version of the documents <see cref="SplObjectSearchProvider"/> builds; raise it when their fields change,
		/// so documents cached from an older version are built again.
		/// </summary>
		private static readonly Version s_DocumentModelVersion = new Version(1, 0, 0);

		public static SplObjectSearchProvider CreateSplObjectSearchProvider(IBrowsable browsable)
		{
			return new SplObjectSearchProvider(browsable);
		}

		/// <summary>
		/// The field of that name in the document of the browsable; false when there is none.
		/// </summary>
		public static bool TryGetField(IBrowsable browsable, string fieldNameInDocument, ICancellationToken cancellationToken, out IField field)
		{
			return CreateSplObjectSearchProvider(browsable).TryGetField(fieldNameInDocument, out field);
		}

		public static Version GetDocumentModelVersion()
		{
			return s_DocumentModelVersion;
		}
	}
}
