using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// The project's culture mapping (a service of the project's context): a culture name that is no longer used
	/// (another name of the same culture, e.g. zh-CHS for zh-Hans, or the name in other case) is mapped to the name
	/// the project's languages or the user interface use for that culture. The project's language manager has it
	/// note those names when the project opens; the language handlers and the text repairs map through it.
	/// </summary>
	public class CultureMappingService : ICultureMappingService
	{
		/// <summary>The culture names in use, in the order they were noted.</summary>
		private readonly List<string> cultureNames = new List<string>();

		public string MapCultureName(string cultureName)
		{
			int lcid = LcidOf(cultureName);
			if (lcid == 0 || this.cultureNames.Contains(cultureName))
			{
				return cultureName;
			}
			foreach (string each in this.cultureNames)
			{
				if (LcidOf(each) == lcid)
				{
					return each;
				}
			}
			return cultureName;
		}

		/// <summary>Renames a language of the collection whose culture goes by another name, unless the collection has that one.</summary>
		public void MapCultureNames(ILanguageCollection collection)
		{
			if (collection == null)
			{
				return;
			}
			foreach (IHmiObject language in new ArrayList(collection))
			{
				string mapped = this.MapCultureName(language.Name);
				if (mapped != language.Name && collection.GetLangague(mapped) == null)
				{
					language.Name = mapped;
				}
			}
		}

		public void ExploreProjectCultures(IHmiObjects projectLanguageManager)
		{
			using (IHmiObjectCollection languages = projectLanguageManager?.GetStaticCollection(null, null, false))
			{
				foreach (IHmiObject language in (IEnumerable)languages ?? new ArrayList())
				{
					this.Note(language.Name);
				}
			}
		}

		/// <summary>Notes the cultures the workbench offers for its user interface.</summary>
		public void ExploreUICultures()
		{
			IWorkbenchFrame workbenchFrame = UtahApplication.SnapinContext?.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
			foreach (CultureInfo culture in workbenchFrame?.PossibleCultures ?? new CultureInfo[0])
			{
				this.Note(culture?.Name);
			}
		}

		/// <summary>Has each object of the type in the project repair its texts' cultures through the mapping.</summary>
		public void MapCultureTables(IContext context, Type hmiType)
		{
			IHmiObjects manager = (context?.GetService(typeof(IManagerHost)) as IManagerHost)?[hmiType];
			using (IHmiObjectCollection objects = manager?.GetStaticCollection(null, null, false))
			{
				foreach (IHmiObject each in (IEnumerable)objects ?? new ArrayList())
				{
					(each.BaseHmiObject as ITextRepair)?.Repair(this);
				}
			}
		}

		private void Note(string cultureName)
		{
			if (LcidOf(cultureName) != 0 && !this.cultureNames.Contains(cultureName))
			{
				this.cultureNames.Add(cultureName);
			}
		}

		/// <summary>The number of the culture of the name; 0 for no culture, the invariant one or one the system does not know.</summary>
		private static int LcidOf(string cultureName)
		{
			if (string.IsNullOrEmpty(cultureName))
			{
				return 0;
			}
			try
			{
				int lcid = new CultureInfo(cultureName).LCID;
				return lcid == CultureInfo.InvariantCulture.LCID || lcid == 4096 ? 0 : lcid;
			}
			catch (ArgumentException)
			{
				return 0;
			}
		}
	}
}
