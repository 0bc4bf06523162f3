using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.Fingerprints.Verification
{
	/// <summary>
	/// Result for verification of fingerprint data
	/// </summary>
	[PublicUse]
	public struct FingerprintCheckResult
	{
		/// <summary>
		/// A shared tuple of two nulls, so results built from a bare flag expose non-null
		/// OriginalData and ComputedData.
		/// </summary>
		private static readonly System.Tuple<byte[], KeyValuePair<int, byte[]>[]> s_EmptyDataTuple
			= new System.Tuple<byte[], KeyValuePair<int, byte[]>[]>(null, null);

		/// <summary>
		/// Initializes a new instance of the <see cref="FingerprintCheckResult"/> struct.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="originalData">The original data.</param>
		/// <param name="computedData">The computed data.</param>
		public FingerprintCheckResult(FingerprintId id, System.Tuple<byte[], KeyValuePair<int, byte[]>[]> originalData, System.Tuple<byte[], KeyValuePair<int, byte[]>[]> computedData)
		{
			Id = id;
			OriginalData = originalData;
			ComputedData = computedData;

			// Evaluated once here; the properties are read-only, so the flag cannot drift from the
			// stored data.
			HasCheckIssues = IsDataDifferent(originalData, computedData);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FingerprintCheckResult"/> struct.
		/// </summary>
		/// <param name="id">The fingerprint's id.</param>
		/// <param name="hasCheckIssues">The check result (<c>true</c> means different, <c>false</c> that both are matching.</param>
		/// <summary>A failed check of the fingerprint: no data, with check issues.</summary>
		public FingerprintCheckResult(FingerprintId id) : this(id, true)
		{
		}

		public FingerprintCheckResult(FingerprintId id, bool hasCheckIssues)
		{
			Id = id;
			OriginalData = s_EmptyDataTuple;
			ComputedData = s_EmptyDataTuple;

			HasCheckIssues = hasCheckIssues;
		}

		/// <summary>
		/// Gets the type of the fingerprint.
		/// </summary>
		/// <value>The type.</value>
		public FingerprintId Id
		{
			get;
		}

		/// <summary>
		/// Gets a value indicating whether this instance contains check issues.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance has check issues; otherwise, <c>false</c>.
		/// </value>
		public bool HasCheckIssues
		{
			get;
		}

		/// <summary>
		/// Gets the original fingerprint data.
		/// </summary>
		/// <value>The original fingerprint data.</value>
		public System.Tuple<byte[], KeyValuePair<int, byte[]>[]> OriginalData
		{
			get;
		}

		/// <summary>
		/// Gets the computed fingerprint data.
		/// </summary>
		/// <value>The computed fingerprint data.</value>
		public System.Tuple<byte[], KeyValuePair<int, byte[]>[]> ComputedData
		{
			get;
		}
		/// <summary>
		/// Determines wether the two datasets are different or not.
		/// </summary>
		/// <param name="originalData">The original data.</param>
		/// <param name="computedData">The computed data.</param>
		/// <returns>The differance of the datasets.</returns>
		static bool IsDataDifferent(System.Tuple<byte[], KeyValuePair<int, byte[]>[]> originalData, System.Tuple<byte[], KeyValuePair<int, byte[]>[]> computedData)
		{
			// Two null tuples count as equal, while exactly one null tuple counts as different.
			if (originalData == null && computedData == null)
				return false;
			if (originalData == null || computedData == null)
				return true;

			// A null array and an empty array count as equal, since both have length 0.
			if (IsByteArrayDifferent(originalData.Item1, computedData.Item1))
				return true;

			var fragmentData1 = originalData.Item2;
			var fragmentData2 = computedData.Item2;

			if (fragmentData1 != null || fragmentData2 != null)
			{
				return IsFragmentDataDifferent(fragmentData1, fragmentData2);
			}

			return false;
		}

		static bool IsFragmentDataDifferent(KeyValuePair<int, byte[]>[] fragmentData1, KeyValuePair<int, byte[]>[] fragmentData2)
		{
			if (fragmentData1 == null && fragmentData2 == null)
				return false;

			// Sorting by key makes the result independent of the fragments' order in the arrays.
			// Example: {2:a, 1:b} equals {1:b, 2:a}.
			var orderedF1 = fragmentData1?.OrderBy(x => x.Key).ToArray();
			var orderedF2 = fragmentData2?.OrderBy(x => x.Key).ToArray();

			// A null fragment array has length 0 and so equals an empty one.
			var length1 = orderedF1 != null ? orderedF1.Length : 0;
			var length2 = orderedF2 != null ? orderedF2.Length : 0;

			if (length1 != length2)
				return true;

			for (var i = 0; i < length1; i++)
			{
				if (orderedF1[i].Key != orderedF2[i].Key)
					return true;

				if (IsByteArrayDifferent(orderedF1[i].Value, orderedF2[i].Value))
					return true;
			}
			return false;
		}

		static bool IsByteArrayDifferent(byte[] data1, byte[] data2)
		{
			if (data1 == null && data2 == null) return false;

			var length1 = data1 != null ? data1.Length : 0;
			var length2 = data2 != null ? data2.Length : 0;

			if (length1 != length2) return true;

			// Reached with a non-zero length only when both arrays have that same length, so
			// neither is null here.
			return (length1 != 0) ? !data1.SequenceEqual(data2) : false;
		}
	}
}
