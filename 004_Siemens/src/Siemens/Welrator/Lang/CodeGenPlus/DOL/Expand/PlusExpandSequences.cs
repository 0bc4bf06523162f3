using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// The expansion sequence of a call parameter, by the caller's and the callee's block class, the actual parameter's
    /// and the formal parameter's matrix type. The sequence tables are not in the tree: each covers every pair of
    /// matrix types, more than all their callers together, so they stand in plainly here (as the STL parser's engine
    /// does in stubs/yy_lol): an expansion that asks for a sequence fails with NotSupportedException.
    /// </summary>
    internal static class PlusExpandSequences
    {
        internal static int GetSequenceFC_FB(ActualParameterType actual, FormalParameterType formal) => throw TablesNotInTree();

        internal static int GetSequenceFB_FB(ActualParameterType actual, FormalParameterType formal) => throw TablesNotInTree();

        internal static int GetSequenceFC_FC(ActualParameterType actual, FormalParameterType formal) => throw TablesNotInTree();

        internal static int GetSequenceFB_FC(ActualParameterType actual, FormalParameterType formal) => throw TablesNotInTree();

        internal static int GetSequenceFC_SFB(ActualParameterType actual, FormalParameterType formal) => throw TablesNotInTree();

        internal static int GetSequenceFB_SFB(ActualParameterType actual, FormalParameterType formal) => throw TablesNotInTree();

        internal static int GetSequenceFC_SFC(ActualParameterType actual, FormalParameterType formal) => throw TablesNotInTree();

        internal static int GetSequenceFB_SFC(ActualParameterType actual, FormalParameterType formal) => throw TablesNotInTree();

        private static NotSupportedException TablesNotInTree()
        {
            return new NotSupportedException("the call parameters' expansion sequence tables are not in the tree");
        }
    }
}
