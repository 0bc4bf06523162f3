using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>Maps cultures that are no longer used to the ones that take their place, in names and in texts.</summary>
	public interface ICultureMappingService
	{
		/// <summary>The culture name that takes the place of the given one (itself where none does).</summary>
		string MapCultureName(string cultureName);

		/// <summary>Maps the names of the cultures of the collection.</summary>
		void MapCultureNames(ILanguageCollection collection);

		/// <summary>Takes note of the cultures the project's languages use.</summary>
		void ExploreProjectCultures(IHmiObjects projectLanguageManager);

		/// <summary>Takes note of the cultures of the user interface.</summary>
		void ExploreUICultures();

		/// <summary>Moves the texts of the objects of the type to the cultures that take the old ones' place.</summary>
		void MapCultureTables(IContext context, Type hmiType);
	}
}
