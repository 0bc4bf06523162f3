using System;

namespace Siemens.Welrator.Hmi.Utah.Recipe
{
	/// <summary>A data record of an HMI recipe, by its number.</summary>
	public interface IHmiRecipeData
	{
		int Number { get; set; }
	}
}
