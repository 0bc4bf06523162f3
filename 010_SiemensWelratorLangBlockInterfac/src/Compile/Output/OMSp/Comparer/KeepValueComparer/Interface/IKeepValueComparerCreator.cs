/*
 * Creates comparers for struct type info, tied to a parent block's offline metadata, and for data
 * block type info.
 */
using Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer.Struct;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer.Interface
{
    internal interface IKeepValueComparerCreator
    {
        StructTypeInfoComparer CreateStructTypeInfoComparer(OfflineBlockMetadata parentBlock);
        DataBlockTypeInfoComparer CreateDataBlockTypeInfoComparer();
    }
}
