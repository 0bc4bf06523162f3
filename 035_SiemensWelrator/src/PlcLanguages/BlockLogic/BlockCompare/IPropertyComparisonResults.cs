using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
	/// <summary>
	/// Provides compare results for all relevant PL block properties.
	/// </summary>
	[PublicUse]
	public interface IPropertyComparisonResults : IEnumerable<KeyValuePair<ComparedProperty, bool>>
	{
		/// <summary>
		/// Gets/sets compare information a the specified property.
		/// </summary>
		/// <param name="comparedProperty">PL block type dependent item depending</param>
		/// <returns>stores, if the property-values of both blocks are identical</returns>
		bool this [ComparedProperty comparedProperty] { get; set; }

		/// <summary>
		/// Gets the number of stored properties.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Notifies that data has changed.
		/// </summary>
		event EventHandler Changed;

		/// <summary>
		/// Checks if block property is contained in results collection.
		/// </summary>
		/// <param name="comparedProperty">Specifies the experssion for which to check if present in collection.</param>
		/// <returns>True if given expression exists in collection and false otherwise.</returns>
		bool Contains(ComparedProperty comparedProperty);

		/// <summary>
		/// Tries to find compare information for the specified property.
		/// </summary>
		/// <param name="comparedProperty">provides information about the consideration specific properties of this block</param>
		/// <param name="isEqual">stores if the property-values of both blocks are identical</param>
		/// <returns>true, if specified property exists in results collection and it is possible to get value, otherwise false</returns>
		bool TryGet(ComparedProperty comparedProperty, out bool isEqual);



		/// <summary>
		/// Removes compare information for the specified property (if existing).
		/// </summary>
		/// <param name="comparedProperty">provides information about the consideration specific properties of this block</param>
		/// <returns>true: item was removed</returns>
		bool Remove(ComparedProperty comparedProperty);
	}
}
