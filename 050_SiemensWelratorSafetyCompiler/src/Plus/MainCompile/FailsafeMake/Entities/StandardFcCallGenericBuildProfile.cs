/*
 * Build profile for a standard FC call that carries no parameters. It reports itself as not a
 * call, answers every parameter lookup with false and a null result, and adds no call parameters.
 * Its only check runs in the outside section step, which rejects a block whose interface has any
 * input, output, in/out or static member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Transformations;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FirstCompile;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  internal class StandardFcCallGenericBuildProfile : FcCallGenericBuildProfile
  {

    /// <summary>
    /// Temp is not listed, so temp members pass the check.
    /// </summary>
    private static readonly IEnumerable<Section> s_ForbiddenSections = new[] { Section.Input, Section.Output, Section.InOut, Section.Static };



    public StandardFcCallGenericBuildProfile(ICodeBlockBase codeBlock, IInstructionFactory instructionFactory,
      IEnumerable<IInstructionParameterFactory> instructionParameterFactory, IInstructionCollection parent, IPlainFcCallMacroLoader plainFcCallMacroLoader)
      : base(codeBlock, instructionFactory, instructionParameterFactory, parent, plainFcCallMacroLoader)
    {
    }


    public override bool IsCall { get { return false; }}

    /// <summary>
    /// This profile has no parameter mapping, so this lookup and the two below always give false
    /// with a null out value.
    /// </summary>
    public override bool TryGetCodedDataMember(IInterfaceParameter interfaceParameter, out ICompileInterfaceMember dataMember)
    {
      dataMember = null;
      return false;
    }

    public override bool TryGetMappedParameter(ICompileInterfaceMember dataMember, out IInterfaceParameter parameter)
    {
      parameter = null;
      return false;
    }

    public override bool TryGetPlainDataMember(IInterfaceParameter interfaceParameter, out ICompileInterfaceMember plainDataMember)
    {
      plainDataMember = null;
      return false;
    }

    protected override void DoOutSideSectionWork()
    {
      // Throws as soon as any listed section of the block's compile interface has at least one
      // child.
      if (s_ForbiddenSections.Any(section => CodeBlock.CompileInterface.GetSection(section).Children.Any()))
      {
        throw new InvalidOperationException("Standard FC-Calls must not have any parameters.");
      }
    }

    protected override void AddParametersOfCall()
    {
      // Do nothing
    }
  }
}
