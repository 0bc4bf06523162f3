using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Recipe
{
	/// <summary>
	/// The manager of recipe entries as tags tell it of references to them: it caches which entries
	/// refer to which tag, and hears of changes of the tags.
	/// </summary>
	public interface IRecipeEntryManager
	{
		/// <summary>The recipe entry of the handle now refers to the tag.</summary>
		void AddCachedTagReference(IHmiObject tag, HmiObjectHandle recipeEntry);

		/// <summary>The recipe entry of the handle no longer refers to the tag.</summary>
		void RemoveCachedTagReference(IHmiObject tag, HmiObjectHandle recipeEntry);

		void NotifyTagChanged(IHmiObject tag);
	}
}
