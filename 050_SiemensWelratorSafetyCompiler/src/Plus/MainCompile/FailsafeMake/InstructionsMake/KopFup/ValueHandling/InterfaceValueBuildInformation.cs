/*
 * Immutable bundle pairing a node, the macro instruction built from it and an interface parameter.
 * All three are set once in the constructor and read back for one value build step.
 */
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling
{
  /// <summary>
  /// Information to set up a value build instruction
  /// </summary>
  class InterfaceValueBuildInformation : IInterfaceValueBuildInformation
  {
    public InterfaceValueBuildInformation(IFNode fNode, IMacroInstruction instruction, IInterfaceParameter parameter)
    {
      Parameter = parameter;
      Instruction = instruction;
      FNode = fNode;
    }

    public IFNode FNode { get; }
    public IMacroInstruction Instruction { get; }
    public IInterfaceParameter Parameter { get; }
  }
}
