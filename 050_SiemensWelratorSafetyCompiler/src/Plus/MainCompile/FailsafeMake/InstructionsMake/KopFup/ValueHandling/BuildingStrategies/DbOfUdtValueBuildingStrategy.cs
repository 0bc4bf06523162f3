/*
 * Builds a pin's interface value from a data block by mapping the ident wrapper's plain data block
 * to the data block of its coded counterpart, then handing that block and the coded tree to the
 * interface value factory.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

internal class DbOfUdtValueBuildingStrategy : RoutedValueBuildingStrategyBase
{
    public DbOfUdtValueBuildingStrategy(TypeClass plainDataType, IIdentWrapper identWrapper, CrossRefLocation plainXrefLocation, IInterfaceValueFactory interfaceValueFactory) : base(plainDataType, identWrapper, plainXrefLocation, interfaceValueFactory)
    {
    }

    private IFDataBlock? DataBlock
    {
        get
        {
            if (PlainIdentWrapper.DataBlockBase is IFDataBlock plainDataBlock)
            {
                // The cast throws if the extension is not an IFPlainBlock; the getter returns null
                // if either block is not an IFDataBlock.
                return ((IFPlainBlock)plainDataBlock.FBlockExtension).CodedBlock.FBlock as IFDataBlock;
            }

            return null;
        }
    }

    protected override IInterfaceValue Build(IFUserPin userPin, ICodedTree codedTree)
    {
        // The null-forgiving operator only silences the compiler, so a null DataBlock still
        // reaches the factory.
        return InterfaceValueFactory.CreateInterfaceValue(userPin, DataBlock!, codedTree);
    }
}
