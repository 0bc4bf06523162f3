/*
 * Format names that serve both as export format identifiers and as file extensions; the document
 * handler factory matches them case-sensitively to pick an importer.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary.Utility
{
	internal static class LibraryExportImportConstants
	{
		public const string AldeDorWithExportOptionsNone = "AldeDorWithExportOptionsNone";
		public const string AldeDorWithExportOptionsWithDefaults = "AldeDorWithExportOptionsWithDefaults";
		public const string AldeDorWithExportOptionsWithReadOnly = "AldeDorWithExportOptionsWithReadOnly";
		public const string AldeDorWithExportOptionsWithoutDocumentInfo = "AldeDorWithExportOptionsWithoutDocumentInfo";
		public const string BRIVOBEX = "BRIVOBEX";
		public const string AWL = "AWL";
		public const string S7DCL = "S7DCL";
		public const string UDT = "UDT";
		public const string XML = "XML";
		public const string SimaticSD = "SimaticSD";
		public const string NVT = "NVT";
		/// <summary>
		/// The four AldeDor export option names in a fixed order; none of them is among
		/// KnownExtensions, so no file lookup probes them.
		/// </summary>
		public static readonly IList<string> AldeDorExportFormats = new List<string>() { AldeDorWithExportOptionsNone,
		 AldeDorWithExportOptionsWithDefaults, AldeDorWithExportOptionsWithReadOnly, AldeDorWithExportOptionsWithoutDocumentInfo };
		/// <summary>
		/// Order sets the order of files returned by the export file lookup; each entry is used as
		/// an extension, so "BRIVOBEX" probes "name.BRIVOBEX".
		/// </summary>
		public static readonly IList<string> KnownExtensions = new List<string>() { BRIVOBEX, XML, AWL, S7DCL, UDT, NVT };
	}
}
