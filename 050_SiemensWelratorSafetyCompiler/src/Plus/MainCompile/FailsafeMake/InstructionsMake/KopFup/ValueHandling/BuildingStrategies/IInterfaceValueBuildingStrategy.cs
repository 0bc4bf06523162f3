/*
 * A strategy produces an IInterfaceValue when Build is called with a coded tree and a runtime
 * group.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    internal interface IInterfaceValueBuildingStrategy
    {
        IInterfaceValue Build(ICodedTree codedTree, IFRuntimegroup runtimegroup);
    }
}
