namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.Fingerprints;
    using Siemens.Welrator.PlcLanguages.Fingerprints.Discovery;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// Provides helper methods for actions dealing with <see cref="IFingerprint"/>s.
    /// </summary>
    public static class FingerprintHelper
    {
        /// <summary>
        /// Built once and reused, so every container lookup asks for the same discovery factory
        /// interface.
        /// </summary>
        private static readonly DlcLoadFilter s_FingerprintContainerDiscoveryLoadFilter = new DlcLoadFilter
        {
            InterfaceIds = new[] { typeof(IFingerprintContainerDiscoveryServiceFactory).FullName }
        };

        /// <summary>
        /// Compares the content of two <see cref="IFingerprint"/>s and indicates if their content is logically equal.
        /// </summary>
        /// <param name="fingerprint1">The first fingerprint to compare. Not allowed to be null.</param>
        /// <param name="fingerprint2">The second fingerprint to compare. Not allowed to be null.</param>
        /// <param name="fragmentIDsFunc1">Provides the fragment IDs for which the actual fingerprint value shall be considered from <paramref name="fingerprint1"/>.</param>
        /// <param name="fragmentIDsFunc2">Provides the fragment IDs for which the actual fingerprint value shall be considered from <paramref name="fingerprint2"/>.</param>
        /// <returns>
        /// <b>true</b> if both fingerprints are logically equal, otherwise <b>false</b>.
        /// Fingerprints are logically equal if they contain the same raw value or if both are marked as disabled.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="fingerprint1"/> or <paramref name="fingerprint2"/> is a null-reference.</exception>
        public static bool CompareFingerprints(IFingerprint fingerprint1, IFingerprint fingerprint2, Func<IEnumerable<int>> fragmentIDsFunc1, Func<IEnumerable<int>> fragmentIDsFunc2)
        {
            if (fingerprint1 == null)
            {
                throw new ArgumentNullException(nameof(fingerprint1));
            }

            if (fingerprint2 == null)
            {
                throw new ArgumentNullException(nameof(fingerprint2));
            }

            // Fingerprints with different IDs are never equal, whatever their state.
            if (fingerprint1.Id != fingerprint2.Id)
            {
                return false;
            }

            // Two disabled fingerprints are equal regardless of validity or data.
            if (!fingerprint1.IsEnabled && !fingerprint2.IsEnabled)
            {
                return true;
            }

            var bBothAreEnabled = fingerprint1.IsEnabled && fingerprint2.IsEnabled;
            // Two enabled but invalid fingerprints are equal without comparing data, because
            // invalid data carries no meaning.
            if (bBothAreEnabled && !fingerprint1.IsValid && !fingerprint2.IsValid)
            {
                return true;
            }

            // One enabled and one disabled, or one valid and one invalid, is always unequal; only
            // two enabled valid prints reach the byte comparison.
            return bBothAreEnabled
                   && fingerprint1.IsValid == fingerprint2.IsValid
                   && CompareByteArrays(GetRawData(fingerprint1, fragmentIDsFunc1), GetRawData(fingerprint2, fragmentIDsFunc2));
        }

        /// <summary>
        /// Gets the <see cref="IFingerprintContainer"/> for the specified <see cref="ICoreObject"/>.
        /// </summary>
        /// <param name="coreObject">The artifact that shall be interpreted by the returned container.</param>
        /// <returns>The <see cref="IFingerprintContainer"/> available for <paramref name="coreObject"/> or <b>null</b>, if <paramref name="coreObject"/> is <b>null</b>.</returns>
        /// <remarks>Never returns <b>null</b>, if <paramref name="coreObject"/> is not <b>null</b>.</remarks>
        /// <exception cref="InvalidOperationException">Thrown when more than one discovered fingerprint container would be applicable for the same <paramref name="coreObject"/>.</exception>
        public static IFingerprintContainer GetFingerprintContainer(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return null;
            }

            // Single throws unless exactly one factory is loaded, so both a missing factory and
            // duplicate factories fail here.
            var containerFactory = (IFingerprintContainerDiscoveryServiceFactory)coreObject.GetWorkingContext().DlcManager.Load(s_FingerprintContainerDiscoveryLoadFilter).Single();
            return containerFactory.GetInstance().DiscoverContainer(coreObject).Container;
        }

        /// <summary>
        /// Compares the content of two byte arrays, interpreting <c>null</c> and empty arrays (arrays with length zero) as equal.
        /// </summary>
        /// <param name="x">The first array. May be <c>null</c>.</param>
        /// <param name="y">The second array. May be <c>null</c>.</param>
        /// <returns><c>true</c> if the content of both arrays is equal, otherwise <c>false</c>.</returns>
        public static bool CompareByteArrays(byte[] x, byte[] y)
        {
            return CompareByteIReadOnlyLists(x, y);
        }

        /// <summary>
        /// Compares the content of two byte enumerables, treating <c>null</c> instances and zero length enumerables as equal.
        /// </summary>
        /// <param name="x">The first array. May be <c>null</c>.</param>
        /// <param name="y">The second array. May be <c>null</c>.</param>
        /// <returns><c>true</c> if the content of both arrays is equal, otherwise <c>false</c>.</returns>
        public static bool CompareByteIReadOnlyLists(IReadOnlyList<byte> x, IReadOnlyList<byte> y)
        {
            // Empty byte arrays are treated the same as nulls, because some providers deliver an empty array
            // where others deliver null for the same content.
            int xCount = x?.Count ?? 0;
            // Null counts as length zero, so null, empty and null compared with empty are all
            // equal.
            int yCount = y?.Count ?? 0;
            if (xCount != yCount)
            {
                return false;
            }

            // The element loop is reached only with equal non-zero counts, so neither list can be
            // null inside it.
            return xCount == 0 || CompareNonNullByteIReadOnlyListsOfEqualCount(x, y);
        }

        /// <summary>
        /// Clones the input array or if that is <c>null</c> returns null.
        /// </summary>
        /// <param name="inputArray">The array to clone.</param>
        /// <returns>A clone of <paramref name="inputArray"/> if that is not <c>null</c>, else <c>null</c>.</returns>
        internal static byte[] CloneByteArray(byte[] inputArray)
        {
            if (inputArray == null)
            {
                return null;
            }

            // Copies into a new array so that changes to the clone do not reach the input.
            var clonedArray = new byte[inputArray.Length];
            inputArray.CopyTo(clonedArray, 0);
            return clonedArray;
        }

        /// <summary>
        /// Created the hashcode of a byte array.
        /// </summary>
        /// <param name="array">Array to calculate the hashcode for.</param>
        /// <returns>The hashcode of the array.</returns>
        internal static int GetByteArrayHashCode(byte[] array)
        {
            // Order sensitive: {1,2} gives (17*23+1)*23+2 = 9018, while {2,1} gives 9017. Overflow
            // wraps silently in the default unchecked context, and a null array throws.
            const int HashInitialization = 17;
            const int HashMultiplication = 23;

            int hash = HashInitialization;
            for (int i = 0; i < array.Length; i++)
            {
                hash = (hash * HashMultiplication) + array[i].GetHashCode();
            }

            return hash;
        }

        private static byte[] GetRawData(IFingerprint fingerprint, Func<IEnumerable<int>> fragmentIDsFunc)
        {
            // Fragment-based comparison is used only when a fragment selector is given and the
            // print exposes fragments; otherwise the full raw data is compared.
            return fragmentIDsFunc != null && fingerprint is IFingerprintFragments fingerpointFragments ?
                       fingerpointFragments.PartialRawData(SpreadFragmentValue(fragmentIDsFunc(), fingerpointFragments.Fragments)) :
                       fingerprint.RawData;
        }

        private static bool CompareNonNullByteIReadOnlyListsOfEqualCount(IReadOnlyList<byte> x, IReadOnlyList<byte> y)
        {
            for (var i = 0; i < x.Count; ++i)
            {
                if (x[i] != y[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds a fragment with default ID (which is 0) to all fragment IDs of a configuration. This is
        /// necessary to consider that the transitional code may provide some
        /// data with the default fragment ID (for fingerprints, which do not really support fragments at all).
        /// The default fragment data is only copied if the particular fragment is really provided.
        /// </summary>
        /// <param name="fragmentIDs">Fragment IDs to spread the default fragment value to.</param>
        /// <param name="fragments">List of fragment pairs, which still conains the default fragment.</param>
        /// <param name="defaultFragmentID">ID of default fragment.</param>
        /// <returns>Fragment IDs with fragment ID and value, for fragments that have no explicit value but the default value.</returns>
        public static IEnumerable<KeyValuePair<int, byte[]>> SpreadFragmentValue(
            IEnumerable<int> fragmentIDs,
            IEnumerable<KeyValuePair<int, byte[]>> fragments,
            int defaultFragmentID = 0)
        {
            // SingleOrDefault throws if the default fragment ID occurs more than once; with none,
            // the default data is null.
            var defaultFragmentData = fragments
                                      .Where(d => d.Key == defaultFragmentID)
                                      .Select(d => d.Value)
                                      .SingleOrDefault();

            foreach (var fragmentID in fragmentIDs)
            {
                // Copied into a local because the lambda below captures it.
                var tmpFragmentId = fragmentID;

                // always tries to consider the explicitly fragment first rather than retrieving the default fragment.
                // If empty, we use the default fragment value which may also be empty.
                var fragmentData = fragments
                                   .Where(d => d.Key == tmpFragmentId)
                                   .Select(d => d.Value)
                                   .SingleOrDefault() ?? defaultFragmentData;

                // IDs with neither an explicit nor a default value are left out instead of being
                // returned with null.
                if (fragmentData != null)
                {
                    yield return new KeyValuePair<int, byte[]>(tmpFragmentId, fragmentData);
                }
            }
        }
    }
}
