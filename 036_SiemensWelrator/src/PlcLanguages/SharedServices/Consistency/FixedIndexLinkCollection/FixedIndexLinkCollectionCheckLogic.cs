namespace Siemens.Welrator.PlcLanguages.SharedServices.Consistency.FixedIndexLinkCollection
{
	using Siemens.Automation.Basics.Collections.Generic;
	using Siemens.Automation.ObjectFrame;


	/// <summary>
	/// Implements logic to check the consistency of a <see cref="FixedIndexLinkCollection<ICoreObject>"/>
	/// </summary>
	public class FixedIndexLinkCollectionCheckLogic
	{
		private FixedIndexLinkCollectionCheckLogger m_Logger;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="logger">The logger for found inconsistencies.</param>
		public FixedIndexLinkCollectionCheckLogic(FixedIndexLinkCollectionCheckLogger logger)
		{
			m_Logger = logger;
		}

		/// <summary>
		/// Checks the given <see cref="FixedIndexLinkCollection<ICoreObject>"/>
		/// based on a specific expected set of <see cref="FixedIndexLinkCollectionUsages"/>
		/// </summary>
		/// <param name="fixedIndexLinkCollection">The <see cref="FixedIndexLinkCollection<ICoreObject>"/> that should be checked</param>
		/// <param name="usages">The <see cref="FixedIndexLinkCollectionUsages"/> from which the expected consistent state should be determined</param>
		/// <param name="collectionId">An unique identifyer for the collection (used for the log messages)</param>
		/// <returns>True if the check was successful and no inconsistencies where found, otherwise false</returns>
		public bool CheckFixedIndexLinkCollection(
			ICoreObjectCollection fixedIndexLinkCollection,
			FixedIndexLinkCollectionUsages usages,
			string collectionId)
		{
			// Both checks always run, because the &= on a bool does not short-circuit, so every
			// inconsistency is logged rather than just the first.
			bool allSuccessfulChecked = true;

			PEDictionary<int, int> handledIndices = new PEDictionary<int, int>();

			// This pass must run first: it fills handledIndices, which CheckLinksOfCollection
			// reads.
			allSuccessfulChecked &= this.CheckCorrectUsagesOfCollection(
				fixedIndexLinkCollection, usages, collectionId, handledIndices);

			allSuccessfulChecked &= this.CheckLinksOfCollection(
				fixedIndexLinkCollection, usages, collectionId, handledIndices);

			return allSuccessfulChecked;
		}

		private bool CheckCorrectUsagesOfCollection(
			ICoreObjectCollection fixedIndexLinkCollection,
			FixedIndexLinkCollectionUsages usages,
			string collectionId,
			PEDictionary<int, int> handledIndices)
		{
			bool allSuccessfulChecked = true;

			int collectionCount = fixedIndexLinkCollection.Count;
			// Each slot must match the usages: a filled slot needs at least one usage, and an
			// empty slot must have none.
			for (int index = 0; index < collectionCount; index++)
			{
				ICoreObject coreObject = fixedIndexLinkCollection[index];
				int amountOfUsages = usages.GetAmountOfUsagesForIndex(index);

				if (coreObject != null)
				{
					if (amountOfUsages <= 0)
					{
						allSuccessfulChecked = false;
						m_Logger.LogCheckError_UnusedFilledIndex(collectionId, index);
					}
				}
				else
				{
					if (amountOfUsages > 0)
					{
						allSuccessfulChecked = false;
						m_Logger.LogCheckError_UsedEmptyIndex(collectionId, index);
					}
				}

				// Every index below Count is recorded, whatever the result, so the second pass
				// only finds used indices at or beyond the end of the collection.
				handledIndices.Add(index, amountOfUsages);
			}

			return allSuccessfulChecked;
		}

		private bool CheckLinksOfCollection(
			ICoreObjectCollection fixedIndexLinkCollection,
			FixedIndexLinkCollectionUsages usages,
			string collectionId,
			PEDictionary<int, int> handledIndices)
		{
			bool allSuccessfulChecked = true;

			// A used index that is not a slot of the collection, for example index 5 in a
			// collection of Count 3, is reported as a used empty index.
			foreach (int index in usages.GetUsedIndices())
			{
				if (handledIndices.ContainsKey(index) == false)
				{
					m_Logger.LogCheckError_UsedEmptyIndex(collectionId, index);
					allSuccessfulChecked = false;
				}
			}

			return allSuccessfulChecked;
		}
	}
}
