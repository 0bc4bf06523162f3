using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    /// <summary>
    /// Contains NetId and UId information about the network nodes referenced by the migrated ident during the ident import.
    /// </summary>
    internal class IdentUsageInfo
    {
        /// <summary>
        /// Retrieves Identifier of the referenced network.
        /// </summary>
        internal int NetId { get; }

        /// <summary>
        /// Retrieves identifier of the referenced network node.
        /// </summary>
        internal int UId { get; }

        /// <summary>
        /// Instantiate IdentUsageInfo. 
        /// </summary>
        internal IdentUsageInfo(int netId, int uId)
        {
            // A value of 0 or below marks the usage as absent; HasValue tests both parts.
            NetId = netId;
            UId = uId;
        }

        /// <summary>
        /// Checks if NetId and UId values are greater that 0.
        /// </summary>
        internal  bool HasValue()
        {
            // Both parts must be positive; a node id without a network id, or the reverse, counts
            // as no usage.
            return NetId > 0 && UId > 0;
        }

        /// <summary>
        /// Creates InstructionUsageKey using NetId and UId values.
        /// </summary>
        /// <returns> InstructionUsageKey</returns>
        internal InstructionUsageKey CreateInsturctionInstructionUsageKey()
        {
            // The key takes the same NetId and UId, so two infos with equal values give equal key
            // contents.
            return new InstructionUsageKey {NetId = NetId, UId = UId};
        }
    }
}
