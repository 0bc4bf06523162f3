/*
 * Registers coded system blocks per runtime group and looks up AckGl and AckOps blocks for a
 * runtime group in coded or plain form. Each lookup uses the Try pattern, so its boolean result
 * reports whether the out value was found. The user AckOps lookup returns a dictionary of block
 * pairs, while the system lookup returns a single pair.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IUsedSystemBlocks
    {
        void AddCodedSystemBlockForRuntimegroup(IBlockEvtalinble evtalinble, IFRuntimegroup runtimeGroup);
        bool TryGetCodedAckGlForRuntimegroup(IFRuntimegroup runtimegroup, out IBlockEvtalinble blockEvtalinble);
        bool TryGetPlainAckGlForRuntimegroup(IFRuntimegroup runtimegroup, out IBlockEvtalinble plainAckGl);

        ICodedTree CodedTree { get; set; }

        bool TryGetPlainCodedUserAckOpsForRuntimegroup(IFRuntimegroup fRuntimegroup, out IDictionary<IBlockEvtalinble, IBlockEvtalinble> plainCodedAckOps);
        bool TryGetPlainCodedSystemAckOpsForRuntimegroup(IFRuntimegroup fRuntimegroup, out KeyValuePair<IBlockEvtalinble, IBlockEvtalinble> plainCodedAckOps);
    }
}
