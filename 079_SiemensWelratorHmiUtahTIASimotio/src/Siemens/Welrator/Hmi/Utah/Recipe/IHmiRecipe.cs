using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Recipe
{
	/// <summary>An HMI recipe: its entries (IHmiRecipeEntry), sorted by their key.</summary>
	public interface IHmiRecipe
	{
		SortedList Entries { get; }
	}
}
