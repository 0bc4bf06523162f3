using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Resources;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The project's side of the text export and import: which texts there are, their primary text types
	/// (the files they go to), the languages they can be exported in, and the messages of the export.
	/// </summary>
	public interface ITextExportImportService
	{
		/// <summary>The messages of the export and import.</summary>
		ResourceManager ResourceManager { get; }

		/// <summary>All texts of the project.</summary>
		ITextExportImportCollection GetAllTextExportImportCollection();

		StringCollection GetContainedPrimaryTextTypes(IList texts);

		StringCollection GetContainedPrimaryTextTypes(ITextExportImportCollection texts);

		/// <summary>The project languages of the manager's texts, one a line.</summary>
		string GetUtahS7LanguagesString(IHmiObjects textManager);

		/// <summary>The languages the texts can be exported in, and the index of the one to preselect (-1 none).</summary>
		void GetUtahS7LanguagesString(ITextExportImportCollection texts, out List<CultureInfo> languageList, out int selectCultureIndex);

		/// <summary>Whether the two languages may be exported from and to (e.g. they differ).</summary>
		bool CheckSourceAndTargetCultures(CultureInfo sourceCulture, CultureInfo targetCulture);

		/// <summary>The texts of the collection of the given text types; targetCulture null for an export.</summary>
		IList GetTexts(CultureInfo sourceCulture, CultureInfo targetCulture, StringCollection textTypes, ITextExportImportCollection texts);

		/// <summary>The primary text type of a text type (null where it has none).</summary>
		string ConvertUtahTextTypeToPrimaryTextType(string textType);

		StringCollection ConvertPrimaryTextTypeToUtahTextType(StringCollection primaryTextTypes);
	}
}
