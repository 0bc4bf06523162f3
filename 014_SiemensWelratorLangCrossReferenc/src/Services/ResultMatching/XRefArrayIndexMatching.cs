namespace Siemens.Welrator.Lang.CrossReference.Services.ResultMatching
{
	using System;

	using Siemens.Automation.Basics;
	using Siemens.Automation.Utilities;
	using Siemens.Automation.XRef.Data;
	using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
	using Siemens.Welrator.Lang.CrossReference.Services.IndexInformation;
	using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;
	using Siemens.Welrator.PlcLanguages.CrossReference;
	using Siemens.Welrator.PlcLanguages.Consistency;

	/// <summary>
	/// The filtering of array indexes for XRef matching.
	/// </summary>
	internal class XRefArrayIndexMatching : IXRefArrayIndexMatching
	{
		/// <summary>
		/// Index value standing for any index.
		/// </summary>
		private const int AnyIndex = int.MinValue;

		/// <summary>
		/// Checks the if the index filters are matching
		/// </summary>
		/// <param name="searchObject">the Search criteria</param>
		/// <param name="matchingCandidate">the candidate to check</param>
		/// <returns>a indication if the given parameter match the defined filter rules</returns>
		FilterMatch IXRefArrayIndexMatching.IsIndexFilterMatching(IXRefHierarchyObject searchObject, IXRefHierarchyObject matchingCandidate)
		{
			if (searchObject == null)
			{
				throw new ArgumentNullException("searchObject");
			}

			if (matchingCandidate == null)
			{
				throw new ArgumentNullException("matchingCandidate");
			}

			Binary searchFilterIndex = searchObject.GetFilterData();
			Binary objectFilterIndex = matchingCandidate.GetFilterData();

			IdxVersion searchIndexVersion = IndexInformationConverter.GetIndexVersion(searchFilterIndex);
			IdxVersion objectIndexVersion = IndexInformationConverter.GetIndexVersion(objectFilterIndex);

			// Index data of different versions cannot be compared element by element, so mixing
			// them is reported as corrupted data instead of a non-match.
			if (!searchIndexVersion.Equals(objectIndexVersion))
			{
				throw new DataCorruptedException("Not allowed matching with different index information versions! Do a recreate Database for XRef.");
			}

			// The member path length tells the converters how many per-level index arrays to
			// decode from the filter data.
			uint[] searchPath = LocationConverter.BinaryToMemberPath(searchObject.GetSubObject());
			int[][] searchArr;

			uint[] candidatePath = LocationConverter.BinaryToMemberPath(matchingCandidate.GetSubObject());
			int[][] candidArr;

			switch (searchIndexVersion)
			{
				case IdxVersion.V1:
					searchArr = IndexInformationConverter.ToArray(searchFilterIndex, searchPath.Length).GetIndices();
					candidArr = IndexInformationConverter.ToArray(objectFilterIndex, candidatePath.Length).GetIndices();
					break;
				case IdxVersion.V2:
					XRefIndexInformation searchResult = IndexReferenceConverter.ToArray(searchFilterIndex, searchPath.Length);
					XRefIndexInformation candidateResult = IndexReferenceConverter.ToArray(objectFilterIndex, candidatePath.Length);
					searchArr = searchResult.GetIndices();
					candidArr = candidateResult.GetIndices();
					break;
				// Any version other than V1 and V2 throws rather than guessing a layout.
				default:
					throw new ArgumentException("Index Information Version is not supported in this TIA-Version. Please check code.");
			}

			return GetIndexMatch(searchArr, candidArr);
		}

		/// <summary>
		/// Returns a FilterMatch result which is related to the given search indices versus a object candidate.
		/// </summary>
		/// <param name="searchArr">The array of searchd indices.</param>
		/// <param name="candidArr">The array of object candidate.</param>
		/// <returns>A FilterMatch according to the candidate.</returns>
		internal FilterMatch GetIndexMatch(int[][] searchArr, int[][] candidArr)
		{
			// indicates if after last statement ... need to take FilterMatch.Maybe instead of FilterMatch.True 
			FilterMatch retVal = FilterMatch.True;

			// Different nesting depth means different members, so no element comparison is done.
			if (searchArr.Length != candidArr.Length)
			{
				return FilterMatch.False;
			}

			for (int index = 0; index < searchArr.Length; index++)
			{

				int[] filterArr = searchArr[index];
				int[] objectArr = candidArr[index];

				// A level without indices on both sides carries no constraint and is skipped.
				if (filterArr == null && objectArr == null)
				{
					// no entries -> to aggregate, no info to check
					continue;
				}

				if (filterArr == null || objectArr == null || filterArr.Length != objectArr.Length)
				{
					return FilterMatch.False;
				}

				for (int count = 0; count < filterArr.Length; count++)
				{
					if (filterArr[count] != objectArr[count])
					{
						//old value is any as a parameter aggregate
						if (filterArr[count] != AnyIndex && objectArr[count] == AnyIndex)
						{
							// filter is composed index, nothing to do, just continue
							retVal = FilterMatch.Maybe;
						}
						else if (objectArr[count] != AnyIndex && filterArr[count] == AnyIndex)
						{
							// This level cannot match, so no later level can change the result.
							return FilterMatch.False;
						}
						else if (filterArr[count] != objectArr[count])
						{
							// neither old nor new value is Any. This means,
							// that the constant is yet defined
							return FilterMatch.False;
						}
					}
				}
			}

			// True only if every index matched exactly; otherwise the last wildcard outcome
			// recorded.
			return retVal;
		}
	}
}
