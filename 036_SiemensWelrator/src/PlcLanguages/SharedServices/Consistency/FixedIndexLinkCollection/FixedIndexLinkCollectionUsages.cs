namespace Siemens.Welrator.PlcLanguages.SharedServices.Consistency.FixedIndexLinkCollection
{
	using System.Collections.Generic;
	using Siemens.Automation.Basics.Collections.Generic;


	/// <summary>
	/// Helper class that can be used to define the expected consistent usage of 
	/// a <see cref="FixedIndexLinkCollection<T>"/> (together with the 
	/// <see cref="FixedIndexLinkCollectionCheckLogic"/> and the 
	/// <see cref="FixedIndexLinkCollectionCheckLogger"/>)
	/// </summary>
	public class FixedIndexLinkCollectionUsages
	{
		/// <summary>
		/// Usage counts per collection index; an index that was never added counts as 0.
		/// </summary>
		private PEDictionary<int, int> m_AmountOfUsagesByIndex;

		/// <summary>
		/// Constructor
		/// </summary>
		public FixedIndexLinkCollectionUsages()
		{
			m_AmountOfUsagesByIndex = new PEDictionary<int, int>();
		}

		/// <summary>
		/// Returns the amount of usages for a given index in a collection
		/// </summary>
		/// <param name="index">The index for which the amount of usages should be returned</param>
		/// <returns>The amount of usages for the given index in a collection</returns>
		public int GetAmountOfUsagesForIndex(int index)
		{
			int amountOfUsages = 0;
			// TryGetValue sets the out value to 0 when the key is missing, so unknown indices
			// report 0 usages.
			m_AmountOfUsagesByIndex.TryGetValue(index, out amountOfUsages);
			return amountOfUsages;
		}

		/// <summary>
		/// Returns an enumerator over all indices that are used in a collection
		/// </summary>
		/// <returns>An enumerator over all indices that are used i a collection</returns>
		public IEnumerable<int> GetUsedIndices()
		{
			// Returns the live key collection, which also holds indices whose total is 0 or
			// negative after AddUsagesForIndex.
			return m_AmountOfUsagesByIndex.Keys;
		}

		/// <summary>
		/// Adds a single usage for a given index to the set of usages. If there is already a usage
		/// for the given index, the amount of usages of that index will be incremented.
		/// </summary>
		/// <param name="index">The index for which the usage should be registered</param>
		public void AddUsageForIndex(int index)
		{
			this.AddUsagesForIndex(index, 1);
		}

		/// <summary>
		/// Adds multiple usages for a given index to the set of usages. If there is already a usage
		/// for the given index, the given amount of usages will be added to the registered usages of that index.
		/// </summary>
		/// <param name="index">The index for which the usages should be registered</param>
		/// <param name="amountOfUsages">The amount of usages of the given index that should be registered</param>
		public void AddUsagesForIndex(int index, int amountOfUsages)
		{
			// Negative amounts are added as given, and the int sum is not checked for overflow.
			int amountOfUsagesFromStoredUsages = 0;

			if (m_AmountOfUsagesByIndex.TryGetValue(index, out amountOfUsagesFromStoredUsages) == true)
			{			
				amountOfUsagesFromStoredUsages += amountOfUsages;
				// Stores the new total, for example an existing 2 plus an amount of 3 gives 5.
				m_AmountOfUsagesByIndex[index] = amountOfUsagesFromStoredUsages;
			}
			else
			{
				amountOfUsagesFromStoredUsages += amountOfUsages;
				// The first registration starts from 0, so the stored count equals the given
				// amount.
				m_AmountOfUsagesByIndex.Add(index, amountOfUsagesFromStoredUsages);
			}
		}
	}
}
