/*
 * Creates interface value building strategies for a node's parameter, with one creator for each
 * role the node plays: operand, output, input or call. Every creator takes an
 * IInterfaceValueBuildInformation, the coded system block and the coded tree, and returns a
 * strategy whose Build produces the value. The information record can come from
 * CreateNewBuildInformations.
 */
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.Caching;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Factories
{

    internal interface IValueBuildingStrategiesFactory
    {
        IInterfaceValueBuildingStrategy CreateStrategyFromNodeAsOperand(
            IInterfaceValueBuildInformation interfaceValueBuildInformation,
            IFCodedSystemBlock codedSystemBlock,
            ICompileInterfaceEditSession editSession,
            ICodedTree codedTree);

        IInterfaceValueBuildingStrategy CreateStrategyFromNodeAsOutput(
            IInterfaceValueBuildInformation interfaceValueBuildInformation,
            IFCodedSystemBlock codedSystemBlock,
            ICompileInterfaceEditSession editSession,
            ICodedTree codedTree);

        IInterfaceValueBuildingStrategy CreateStrategyFromNodeAsInput(
            IInterfaceValueBuildInformation interfaceValueBuildInformation,
            IFCodedSystemBlock codedSystemBlock,
            ICompileInterfaceEditSession editSession,
            ICodedTree codedTree);

        /// <summary>
        /// Unlike the other three creators, this one takes the runtime group and the shared
        /// IDataForStrategies cache, and it takes no edit session.
        /// </summary>
        IInterfaceValueBuildingStrategy CreateStrategyFromNodeAsCall(
            IInterfaceValueBuildInformation interfaceValueBuildInformation,
            IFCodedSystemBlock codedSystemBlock,
            IFRuntimegroup runtimegroup,
            ICodedTree codedTree,
            IDataForStrategies dataForStrategies);

        /// <summary>
        /// Bundles the node, interface parameter and macro instruction into the record the creators
        /// take; IValueBuilder declares the same signature.
        /// </summary>
        IInterfaceValueBuildInformation CreateNewBuildInformations(IFNode node,
            IInterfaceParameter itfParameter, IMacroInstruction instruction);
    }
}
