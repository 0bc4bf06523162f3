using System.Collections.Generic;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>What the import and the export of text lists share.</summary>
	public static class ImportExportHelper
	{
		/// <summary>The names of the project languages of the device's project (e.g. "de-DE"); null where there are none.</summary>
		public static IList<string> ReadProjectLanguages(IHmiObject device)
		{
			ILanguageManager languageManager = device?.ManagerHost?[TypeResolver.TextLanguage] as ILanguageManager;
			if (languageManager == null)
			{
				return null;
			}
			List<string> names = new List<string>();
			foreach (object name in languageManager.GetLanguageNames())
			{
				names.Add(name.ToString());
			}
			return names.Count == 0 ? null : names;
		}
	}
}
