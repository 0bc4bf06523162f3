namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    using Automation.ObjectFrame;
    using System;
    using System.Collections;

    /// <summary>
    /// Class FoldedGuidService.
    /// </summary>
    internal class FoldedGuidService : IFoldedGuidService
    {
        /// <summary>
        /// Creates a new folded GUID for the DownloadProtocol service
        /// </summary>
        /// <returns> Byte[] containing the folded guid hash value</returns>
        public byte[] CreateUniqueFoldedDownloadGuid()
        {
            var downloadGuid = Guid.NewGuid();
            var foldedGuid = this.FoldGuid(downloadGuid.ToByteArray());
            return foldedGuid;
        }

        /// <summary>
        /// Gets the folded guid for target (station)
        /// </summary>
        /// <param name="target">target (station)</param>
        /// <returns>Folded Guid </returns>
        public byte[] GetFoldedStationGuidFromTarget(ICoreObject target)
        {
            var targetGuid = target.Guid;
            var foldedGuid = this.FoldGuid(targetGuid.ToByteArray());
            return foldedGuid;
        }

        /// <summary>
        /// Compare the byte arrays of both guids and returns whether they are equal
        /// </summary>
        /// <param name="guid1">first guid</param>
        /// <param name="guid2">second guid</param>
        /// <returns>
        /// true if matches
        /// </returns>
        public bool AreGuidsEqual(byte[] guid1, byte[] guid2)
        {
            // The arrays are compared byte by byte, so equal contents match even when the
            // instances differ; two nulls also compare equal.
            return StructuralComparisons.StructuralEqualityComparer.Equals(guid1, guid2);
        }

        /// <summary>
        /// Folds the byte array
        /// </summary>
        /// <param name="arrayToFold">byte array to fold</param>
        /// <returns> folded guid</returns>
        private byte[] FoldGuid(byte[] arrayToFold)
        {
            // A 16-byte GUID folds to 8 bytes. Byte i is XORed with byte i+8, for example 0x12 ^
            // 0x34 gives 0x26.
            int halfArraySize = arrayToFold.Length / 2;
            byte[] foldedArray = new byte[halfArraySize];

            for (int index = 0; index < halfArraySize; index++)
            {
                foldedArray[index] = (byte)(arrayToFold[index] ^ arrayToFold[index + halfArraySize]);
            }

            return foldedArray;
        }
    }
}
