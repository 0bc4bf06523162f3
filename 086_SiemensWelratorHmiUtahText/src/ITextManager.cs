using System;
using System.Collections.Generic;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// This is the left side of the glass box, it is THE central text object factory
	/// </summary>
	public interface ITextManager:	IHmiObjects
	{
		/// <summary>
		/// The language manager and collections are exposed here so text objects can be created and
		/// queried in one place.
		/// </summary>
		ILanguageManager LanguageManager	{ get; }
		Type LanguageType			{ get; }
		IHmiObjectCollection			LanguageCollection	{ get; }
		ICollection<ILanguage>			SortedLanguageCollection { get; }

		// This property represents the internal object cache
		ObjectCache ObjectQueryCache { get; set; }
		/// <summary>
		/// Separate cache modes for query, count and index lookups; each takes the values of
		/// ObjectCache.
		/// </summary>
		ObjectCache ObjectCountCache { get; set; }
		ObjectCache ObjectIndexCache { get; set; }

		/// <summary>
		/// Recomputes the stored hash codes of the managed text objects.
		/// </summary>
		void UpdateHashcodes();

		// Get (caller can use the resulting collections to call other functions on each element) a collection of all components with a certain type and
		//  value in resulting list
		// we need 3 Flags: Search in Folders, Search in Textobjects, Search recursive/nonrecursive
		bool IsTextImportExportPossible(ICollection<IHmiObject> selectedComponents, bool searchVisibleFolder, bool searchTextObject, bool deepSearch);
	}
}
