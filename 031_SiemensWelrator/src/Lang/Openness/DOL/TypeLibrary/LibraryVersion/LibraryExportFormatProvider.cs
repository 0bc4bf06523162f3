/*
 * Lists the export format strings offered for an object, based on what kind of object it is and
 * its block language. A document handle gets only "NVT". Each listed block language gets the
 * shared AldeDor formats, plus language-specific extras for all but SCLIECPL. Any other language
 * gets an empty list.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary.Utility;
using System.Collections.Generic;
using System.Linq;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
	internal class LibraryExportFormatProvider
	{
		/// <summary>
		/// The object must be a document handle or carry IGeneralBlockSourceData; the raw
		/// BlockLanguage value is cast to the local ProgrammingLanguage enum. For example, a KOP
		/// block yields the AldeDor formats followed by "SimaticSD".
		/// </summary>
		internal IList<string> GetSupportedFormatsBasedOnBlockLanguage(ICoreObject mainVisiblePart)
		{
			if (IsDocumentHandledata(mainVisiblePart))
			{
				return new List<string>
				{
					"NVT"
				};
			}
			switch ((ProgrammingLanguage)mainVisiblePart.GetAttributeSet<IGeneralBlockSourceData>().BlockLanguage)
			{
			case ProgrammingLanguage.FBD:
			case ProgrammingLanguage.KOP:
			case ProgrammingLanguage.FBDIECPL:
			case ProgrammingLanguage.KOPIECPL:
				return LibraryExportImportConstants.AldeDorExportFormats.Concat(new List<string>
				{
					"SimaticSD"
				}).ToList();
			case ProgrammingLanguage.STL:
			case ProgrammingLanguage.AWLIECPL:
				return LibraryExportImportConstants.AldeDorExportFormats.Concat(new List<string>
				{
					"AWL"
				}).ToList();
			case ProgrammingLanguage.ProgrammingLanguageDB:
				return LibraryExportImportConstants.AldeDorExportFormats.Concat(new List<string>
				{
					"UDT",
					"SimaticSD"
				}).ToList();
			case ProgrammingLanguage.BRIVOBEX:
				return LibraryExportImportConstants.AldeDorExportFormats.Concat(new List<string>
				{
					"SimaticSD",
					"BRIVOBEX"
				}).ToList();
			case ProgrammingLanguage.SCLIECPL:
				// Unlike the other cases, this returns
				// LibraryExportImportConstants.AldeDorExportFormats itself rather than a newly
				// built list.
				return LibraryExportImportConstants.AldeDorExportFormats;
			default:
				return new List<string>();
			}
		}

		private bool IsDocumentHandledata(ICoreObject coreObject)
		{
			return coreObject.IsTypeOf(DocumentHandleData.FullName);
		}
	}
}
