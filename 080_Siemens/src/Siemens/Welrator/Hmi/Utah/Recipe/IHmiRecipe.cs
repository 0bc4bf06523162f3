using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Recipe
{
	/// <summary>A recipe: its entries, and whether its tags are kept in step with the controller (so they may be deleted with it).</summary>
	public interface IHmiRecipe : IHmiObject
	{
		bool SyncTags { get; }

		/// <summary>The recipe's entries, sorted by their key.</summary>
		SortedList Entries { get; }
	}
}
