/*
 * Seeds the B signature state at the beginning of a block's init basic block. It first covers the
 * block's own coded Input and Output interface members, then each global it accesses, then the
 * elementary members of values wired into its calls to coded callables. Protect fetches that state
 * from the basic block administration and hands it to InitBFirsts, which runs these two phases in
 * order, both writing into the same state. Every signature comes from the identifier mapping
 * factory with the Subinstance type, through GetOrCreateBSignature. FilterMode asks for the
 * OnlyGenerationNeededBlocks mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
  internal class InterfaceSignatureInitializer : ITreeProtector
  {
    private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;
    /// <summary>
    /// Builds the interface values that serve as keys in the signature state for the block's own
    /// members.
    /// </summary>
    private readonly IInterfaceValueFactory m_InterfaceValueFactory;
    /// <summary>
    /// Supplies the init basic block whose AtBeginning state receives every signature set here.
    /// </summary>
    private readonly IBasicBlockAdministration m_BasicBlockAdministration;

    public InterfaceSignatureInitializer(IIdentifierMappingFactory identifierMappingFactory, IInterfaceValueFactory interfaceValueFactory, IBasicBlockAdministration basicBlockAdministration)
    {
      if (identifierMappingFactory == null)
      {
        throw new ArgumentNullException("identifierMappingFactory");
      }
      if (basicBlockAdministration == null)
      {
        throw new ArgumentNullException("basicBlockAdministration");
      }

      this.m_IdentifierMappingFactory = identifierMappingFactory;
      this.m_InterfaceValueFactory = interfaceValueFactory;
      this.m_BasicBlockAdministration = basicBlockAdministration;
    }

    public void Protect(IInstructionBlock instructionBlock)
    {
      this.InitBFirsts(this.m_BasicBlockAdministration.GetInitBasicBlock(instructionBlock).AtBeginning, instructionBlock);
    }

    public TreeFilterMode FilterMode
    {
      get { return TreeFilterMode.OnlyGenerationNeededBlocks; }
    }

    /// <summary>
    /// Own interface members are handled before dependencies; both phases call
    /// SetCurrentBSignatureOf on the same firstState.
    /// </summary>
    private void InitBFirsts(IBSignatureState firstState, IInstructionBlock block)
    {
      this.InitBFirstOfMyBlockInterface(firstState, block);
      this.InitBFirstsOfMyDependencies(firstState, block);
    }

    private void InitBFirstOfMyBlockInterface(IBSignatureState firstState, IInstructionBlock block)
    {
      foreach (var dataMember in this.GetDataMembersForBFirstInit(block))
      {
        this.InitBFirstOfMyBlockMember(block, dataMember, firstState);
      }
    }

    private void InitBFirstOfMyBlockMember(IInstructionBlock block, ICompileInterfaceMember dataMember, IBSignatureState firstState)
    {
      // An Input member that is not a VkeInstance is descended into, and only its children get
      // signatures; recursion stops at the first member that fails this test. So a VkeInstance
      // input and any non-Input member, such as an output, are each signed as a whole.
      if (dataMember.AreYouAAndNotB(DataMemberContext.Input, DataMemberContext.VkeInstance))
      {
        foreach (var interfaceChild in dataMember.Children)
        {
          this.InitBFirstOfMyBlockMember(block, interfaceChild, firstState);
        }
      }
      else
      {
        var bSignature = this.m_IdentifierMappingFactory.CreateBSignatureMapping(dataMember, FailsafeFixedBSignatureType.Subinstance).GetOrCreateBSignature();
        // The key is an Interface-type value built for this member within block.CodedTree.
        firstState.SetCurrentBSignatureOf(this.m_InterfaceValueFactory.CreateInterfaceValue(dataMember, block.CodedTree, false, InterfaceValueType.Interface), bSignature);
      }
    }

    private void InitBFirstsOfMyDependencies(IBSignatureState firstState, IInstructionBlock block)
    {
      // Materialised once because it is iterated here and also passed to Except below, which would
      // otherwise enumerate GlobalAccesses again.
      var evtalinbles = block.GlobalAccesses.ToList();
      foreach (var globalAccesses in evtalinbles)
      {
        // Globals use the virtual mapping, which also takes the block itself; the wired children
        // below use the plain member mapping.
        var globalBSig = this.m_IdentifierMappingFactory.CreateVirtualBSignatureMapping(block.Block, globalAccesses.CompileIntefaceMember, FailsafeFixedBSignatureType.Subinstance).GetOrCreateBSignature();
        firstState.SetCurrentBSignatureOf(globalAccesses, globalBSig);
      }

      // Except with EvtalinbleValueWithoutType drops wired values equal to an already seeded
      // global access, ignoring type, and also collapses duplicate wired values, because Except
      // yields distinct elements. Enumerating it is what runs the lazy iterator.
      var connectedToItselfInAndInOuts = this.GetAllConnectedToItselfInAndInOuts(block).Except(evtalinbles, ValueEqualityComparer.EvtalinbleValueWithoutType);
      var childrenGlobalAccesses = this.GetChildren(connectedToItselfInAndInOuts);
      foreach (var child in childrenGlobalAccesses)
      {
        var childBSignature = this.m_IdentifierMappingFactory.CreateBSignatureMapping(child.CompileIntefaceMember, FailsafeFixedBSignatureType.Subinstance).GetOrCreateBSignature();
        firstState.SetCurrentBSignatureOf(child, childBSignature);
      }
    }

    /// <summary>
    /// Flattens each value into its elementary members that have a data member and keeps the first
    /// value seen for each CompileIntefaceMember. Example: if two values both contain member M, M
    /// is returned once, taken from the first value. The dictionary's bool is only a presence
    /// marker, and the result keeps encounter order.
    /// </summary>
    private IEnumerable<IEvtalinbleValue> GetChildren(IEnumerable<IEvtalinbleValue> globals)
    {
      IList<IEvtalinbleValue> result = new List<IEvtalinbleValue>();
      IDictionary<ICompileInterfaceMember, bool> alreadyAdded = new Dictionary<ICompileInterfaceMember, bool>();
      foreach (var indirect in globals)
      {
        // OfType silently drops contained members that are not IEvtalinbleValue.
        foreach (IEvtalinbleValue allContainedMember in indirect.AllContainedElementaryMembers.Where(t => t.HasDataMember).OfType<IEvtalinbleValue>())
        {
          if (!alreadyAdded.ContainsKey(allContainedMember.CompileIntefaceMember))
          {
            result.Add(allContainedMember);
          }
          alreadyAdded[allContainedMember.CompileIntefaceMember] = true;
        }
      }

      return result;
    }

    private IEnumerable<IEvtalinbleValue> GetAllConnectedToItselfInAndInOuts(IInstructionBlock block)
    {
      // Only calls whose callable exists and is coded are examined, through their CallWiring.
      var calls = block.Calls.Where(t => t.HasCallable && t.Callable.IsCoded).Select(t => t.CallWiring);
      foreach (var call in calls)
      {
        //  input/output of block calls
        foreach (var inOrInOut in call.InterfaceParameters.OfType<IInterfaceParameter>(InterfaceParameterDefinitions.InputOrInOut))
        {
          // A VKE_INSTANCE input is not returned itself; it is expanded into its called-block
          // children, and continue skips the global test below for it.
          if (inOrInOut != null && inOrInOut.DataType.OperandType == TypeClass.VKE_INSTANCE && inOrInOut != null && inOrInOut.InterfaceType == InterfaceType.In)
          {
            foreach (var el in this.GetAllConnectedToItselfInAndInOutsDeepForSystemBlocks(inOrInOut, call))
            {
              yield return el;
            }

            continue;
          }

          // Otherwise a parameter counts only if its InterfaceType is In, it has a value and that
          // value is Global; being selected by InputOrInOut alone is not enough.
          if (inOrInOut != null && inOrInOut.HasValue && inOrInOut.Value.ValueType == InterfaceValueType.Global && inOrInOut.InterfaceType == InterfaceType.In)
          {
            // The cast throws InvalidCastException if a global value does not implement
            // IEvtalinbleValue.
            yield return (IEvtalinbleValue)inOrInOut.Value;
          }
        }
      }
    }

    /// <summary>
    /// For each child of the called block's coded data member behind this parameter, it builds a
    /// wired-to-itself instance value. A value is kept only if the factory returns an
    /// IEvtalinbleValue and the called block is a cover code block or of origin library; otherwise
    /// the list stays empty. Unlike its caller, this list is built eagerly.
    /// </summary>
    private IEnumerable<IEvtalinbleValue> GetAllConnectedToItselfInAndInOutsDeepForSystemBlocks(IInterfaceParameter inOrInOut, IGenericInstruction call)
    {
      if (inOrInOut == null)
      {
        throw new ArgumentNullException("inOrInOut");
      }

      var dataMemberInOutBlock = call.GetCodedDataMember(inOrInOut);
      List<IEvtalinbleValue> internalResult = new List<IEvtalinbleValue>();
      var calledBlock = call.CalledBlock;
      foreach (var child in dataMemberInOutBlock.Children)
      {
        var result = this.m_InterfaceValueFactory.CreateInterfaceInstanceValueForWiredToItself(call.CodedCall.Callable, child, calledBlock.CodedTree) as IEvtalinbleValue;
        if (result != null)
        {
          if (calledBlock.IsCoverCodeBlock || calledBlock.IsOriginLibrary)
          {
            internalResult.Add(result);
          }
        }
      }

      return internalResult;
    }

    private IEnumerable<ICompileInterfaceMember> GetDataMembersForBFirstInit(IInstructionBlock instructionBlock)
    {
      // Distinct removes a member listed under both Input and Output; members of other sections
      // are not seeded here.
      return new[] { Section.Input, Section.Output }.SelectMany(x => instructionBlock.InterfaceGuideline.GetCodeds(x)).Distinct();
    }
  }
}
