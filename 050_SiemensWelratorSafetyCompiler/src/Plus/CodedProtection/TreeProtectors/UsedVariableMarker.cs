/*
 * Records which user variables each instruction reads or writes into the UserVariableState of that
 * instruction's basic block. For a generic instruction, each parameter's access kind comes from
 * its interface section. For a macro, each B-signature temp parameter's access kind comes from its
 * allocation type. Each value is recorded together with its first-level contained members,
 * recursively. The Disabled flag suspends recording, and UsedVariableActivator sets it for a using
 * scope. UsedVariableAssigner fixes visitGenericsSection to true and reads the state from the
 * instruction's basic block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Model.Plus.Trees.Coded.CodedProtection.UsedVariable;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
  internal class UsedVariableActivator : IDisposable
  {
    private readonly IUsedVariableAssigner m_UsedVariableAssigner;

    /// <summary>
    /// Dispose sets Disabled back to false whatever its value was before construction, so an inner
    /// scope ending inside an outer disabling scope leaves the assigner enabled.
    /// </summary>
    public UsedVariableActivator(IUsedVariableAssigner usedVariableAssigner, bool disable)
    {
      if (usedVariableAssigner == null)
      {
        throw new ArgumentNullException("usedVariableAssigner");
      }
      this.m_UsedVariableAssigner = usedVariableAssigner;
      usedVariableAssigner.Disabled = disable;
    }

    public void Dispose()
    {
      this.m_UsedVariableAssigner.Disabled = false;
    }
  }

  internal class UsedVariableAssigner : VariableAssignerBase<IBlockDetectorData>, IUsedVariableAssigner
  {
    /// <summary>
    /// Passing true makes ShallAssign record macros only outside call instructions and generics
    /// only inside them.
    /// </summary>
    public UsedVariableAssigner()
      : base(true)
    {
    }

    protected override Compiler.Plus.CodedProtection.Interface.Trees.Coded.IUserVariableState GetUserVariableState(IInstruction instruction, IBlockDetectorData blockDetectorData)
    {
      if (instruction == null)
      {
        throw new ArgumentNullException("instruction");
      }
      return instruction.GetBasicBlock<Interface.Trees.Coded.IBasicBlock>().UserVariableState;
    }
  }

  internal abstract class VariableAssignerBase<TData> : IUsedVariableAssigner<TData> where TData : ICommonDetectorData
  {
    private readonly bool m_VisitGenericsSection;

    protected abstract Interface.Trees.Coded.IUserVariableState GetUserVariableState(IInstruction instruction, TData blockDetectorData);

    /// <summary>
    /// A section other than these four makes the indexer in the generic overload throw
    /// KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<InterfaceSection, UserVariableAccessKind> m_InterfaceSectionMapping = new Dictionary<InterfaceSection, UserVariableAccessKind>
    {
      { InterfaceSection.Input, UserVariableAccessKind.Read },
      { InterfaceSection.Output, UserVariableAccessKind.Write },
      { InterfaceSection.InOut, UserVariableAccessKind.Write },
      { InterfaceSection.Static, UserVariableAccessKind.ReadWrite },
    };

    /// <summary>
    /// Allocation types other than Create and Current make the indexer in the macro overload throw
    /// KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<AllocationType, UserVariableAccessKind> m_AllocationTypeMapping = new Dictionary<AllocationType, UserVariableAccessKind>
    {
      { AllocationType.Create, UserVariableAccessKind.Write },
      { AllocationType.Current, UserVariableAccessKind.Read },
    };

    protected VariableAssignerBase(bool visitGenericsSection)
    {
      this.m_VisitGenericsSection = visitGenericsSection;
    }

    public bool Disabled
    {
      get;
      set;
    }

    public void AssignUsedVariables(TData blockDetectorData, IMacroInstruction macroInstruction)
    {
      // The macro overload has no null check on macroInstruction.
      if (!Disabled && ShallAssign(blockDetectorData, false))
      {
        var variableState = this.GetUserVariableState(macroInstruction, blockDetectorData);
        foreach (var inputOutputParameter in this.GetUsedParameters(macroInstruction))
        {
          this.AddVariableAccess(variableState, inputOutputParameter.InterfaceParameter.Value, this.m_AllocationTypeMapping[inputOutputParameter.Allocation]);
        }
      }
    }

    public void AssignUsedVariables(TData blockDetectorData, IGenericInstruction genericInstruction)
    {
      if (genericInstruction == null)
      {
        throw new ArgumentNullException("genericInstruction");
      }
      if (!Disabled && ShallAssign(blockDetectorData, true))
      {
        Interface.Trees.Coded.IUserVariableState variableState = this.GetUserVariableState(genericInstruction, blockDetectorData);
        foreach (var inputOutputParameter in genericInstruction.InterfaceParameters.OfType<IInterfaceParameter>(InterfaceParameterDefinitions.NoCallTemplateNoVke))
        {
          if (this.IsNotUserArrayRelated(inputOutputParameter))
          {
            // Every value and its nested members share the access kind of the parameter's section;
            // for example, Static records ReadWrite.
            this.AddVariableAccess(variableState, inputOutputParameter.Value, this.m_InterfaceSectionMapping[inputOutputParameter.Section]);
          }
        }
      }
    }

    private bool IsNotUserArrayRelated(IInterfaceParameter interfaceParameter)
    {
      // Values without a data member are always kept; only those whose member is user-array based
      // are skipped.
      return !interfaceParameter.Value.HasDataMember || !InterfaceMemberHelper.IsUserArrayBased(interfaceParameter.Value.CompileIntefaceMember);
    }

    private void AddVariableAccess(IUserVariableState variableState, IInterfaceValue interfaceValue, UserVariableAccessKind accessKind)
    {
      variableState.AddVariableAccess(interfaceValue, accessKind);
      // The Equals filter keeps a value from recursing into itself. Example: struct S with field f
      // records S, then f, then f's own members, all with the same access kind.
      foreach (var containedMember in interfaceValue.AllContainedMembersFirstLevel.Where(x => !x.Equals(interfaceValue)))
      {
        this.AddVariableAccess(variableState, containedMember, accessKind);
      }
    }

    private bool ShallAssign(ICommonDetectorData blockDetectorData, bool isGeneric)
    {
      // With m_VisitGenericsSection true, a macro (isGeneric false) is assigned only when
      // IsInsideCallInstruction is false, and a generic only when it is true. With false, both are
      // assigned everywhere.
      return (isGeneric == blockDetectorData.IsInsideCallInstruction || !this.m_VisitGenericsSection);
    }

    private IEnumerable<IBSignatureParameter> GetUsedParameters(IMacroInstruction plainMacroInstuction)
    {
      foreach (var inputOutputParameter in plainMacroInstuction.AllParameters.OfType<IBSignatureParameter>(BSignatureParameterDefinitions.InterfaceTemp))
      {
        // Parameters without a value, or whose value IsVke, are skipped.
        if (inputOutputParameter.InterfaceParameter.HasValue && !inputOutputParameter.InterfaceParameter.Value.IsVke)
        {
          yield return inputOutputParameter;
        }
      }
    }
  }
}
