/*
 * Builds no interface value: Build returns null for any coded tree and runtime group, and it reads
 * neither argument.
 */
using Siemens.Welrator.Safety.Interface.Compiler;

using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    class NotConnectedParameterBuildingStrategy : IInterfaceValueBuildingStrategy
    {
        public Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue Build(Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedTree codedTree, IFRuntimegroup runtimegroup)
        {
            return null;
        }
    }
}
