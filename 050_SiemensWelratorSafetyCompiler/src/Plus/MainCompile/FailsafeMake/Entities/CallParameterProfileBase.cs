/*
 * Shared base for call parameter profiles that emit instructions around a call. Subclasses
 * implement InsertBeforeCall and InsertAfterCall and use the helpers here to describe and wire
 * each parameter. MapInterfaceParameter pairs an outside parameter with its coded data member and
 * its sections, and GetOriginalSectionOrder turns the original section into a sort key.
 * SetMacroParameterValue fills one section parameter of a macro with an instance value built from
 * this profile's call parameter, then locks that parameter against further change. The remaining
 * predicates classify data members by type and by the block's interface guideline, so subclasses
 * can choose how each parameter is handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FirstCompile;
using Siemens.Welrator.Safety.Interface.FomDut;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SystemServices;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.PLInterface.ConnectionInterface;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;
using TypeSystem = global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  /// <summary>
  /// All collaborators are fixed at construction and only read afterwards. CallInstructionStructure
  /// stays private and is reached only through MapInterfaceParameter.
  /// </summary>
  internal abstract class CallParameterProfileBase : ICallParameterProfile
  {
    #region Fields

    protected const bool EnableEnSimulation = false;



    #endregion



    #region Constructors

    internal CallParameterProfileBase(IInstructionSection instructionSection, CallInstructionStructure callInstructionStructure, IInstructionBlock block,
      ICallParameter callParameter, IMoveMacroLoader moveMacroLoader, IInstructionFactory instructionFactory, IInterfaceValueFactory interfaceValueFactory)
    {
      InstructionSection = instructionSection;
      CallInstructionStructure = callInstructionStructure;
      Block = block;
      CallParameter = callParameter;
      MoveMacroLoader = moveMacroLoader;
      InstructionFactory = instructionFactory;
      InterfaceValueFactory = interfaceValueFactory;
    }

    #endregion



    #region Properties

    private CallInstructionStructure CallInstructionStructure { get; }

    protected IInstructionSection InstructionSection { get; }

    protected IInstructionBlock Block { get; }

    protected ICallParameter CallParameter { get; }

    protected IMoveMacroLoader MoveMacroLoader { get; }

    protected IInstructionFactory InstructionFactory { get; }

    protected IInterfaceValueFactory InterfaceValueFactory { get; }

    #endregion



    #region Methods

    public abstract void InsertBeforeCall(IEnumerable<IInterfaceParameter> outsideParameters);

    public abstract void InsertAfterCall(IEnumerable<IInterfaceParameter> outsideParameters);



    /// <summary>
    /// Returns the sort key from s_OriginalSectionOrder: inputs 0, in/outs 100, outputs and return
    /// values 1000, temps 1500. A section that has no entry in the table, such as Section.None,
    /// makes the dictionary lookup throw KeyNotFoundException.
    /// </summary>
    protected int GetOriginalSectionOrder(InterfaceParameterInfo parameter)
    {
      return s_OriginalSectionOrder[parameter.OriginalSection];
    }



    /// <summary>
    /// Looks the parameter up by name in the call structure. On a hit, the block's interface
    /// guideline supplies the original and virtual sections. On a miss, both sections stay None and
    /// DataMember holds whatever the failed lookup returned, so passing such a result to
    /// GetOriginalSectionOrder throws.
    /// </summary>
    protected InterfaceParameterInfo MapInterfaceParameter(IInterfaceParameter parameter)
    {
      ICompileInterfaceMember dataMemberForm;
      var originalSection = Section.None;
      var virtualSection = VirtualSection.None;

      if (CallInstructionStructure.TryGetCodedDataMemberOf(parameter.Name, out dataMemberForm))
      {
        originalSection = Block.InterfaceGuideline.GetOriginalSectionOf(dataMemberForm);
        virtualSection = Block.InterfaceGuideline.GetVirtualSectionOf(dataMemberForm);
      }

      return new InterfaceParameterInfo
      {
        InterfaceParameter = parameter,
        DataMember = dataMemberForm,
        OriginalSection = originalSection,
        VirtualSection = virtualSection
      };
    }

    /// <summary>
    /// Single throws unless exactly one of the macro's interface parameters belongs to the given
    /// section.
    /// </summary>
    protected IInterfaceParameter GetMacroParameter(IMacroInstruction macroInstruction, InterfaceSection interfaceSection)
    {
      return macroInstruction.InterfaceParameters.Single(InterfaceParameterDefinitions.BySection(interfaceSection));
    }

    protected void SetMacroParameterValue(ICompileInterfaceMember dataMember, IInterfaceValue outsideWiredParameterValue, InterfaceSection interfaceSection, IMacroInstruction macroInstruction)
    {
      var macroMPipeParameter = GetMacroParameter(macroInstruction, interfaceSection);
      macroMPipeParameter.Value = GetValue(dataMember, macroInstruction.CodedTree, outsideWiredParameterValue);
      // The handler is attached only after the value is assigned, so this assignment stands while
      // any later change of the macro parameter raises InvalidOperationException through
      // InsideValueChanged.
      macroMPipeParameter.ValueChanged += InsideValueChanged;
    }

    /// <summary>
    /// The instance value combines the data member, this profile's call parameter value, the
    /// macro's coded tree and the outside wired value.
    /// </summary>
    private IInterfaceValue GetValue(ICompileInterfaceMember fDataMember, ICodedTree codedTree,
      IInterfaceValue sourceValue)
    {
      return InterfaceValueFactory.CreateInterfaceInstanceValueForLocalCallInstance(fDataMember, CallParameter.Value,
        codedTree, sourceValue);
    }

    /// <summary>
    /// True only for a UDT that is neither a system UDT nor a complex type; a system UDT gives
    /// false.
    /// </summary>
    protected bool IsStructured(ICompileInterfaceMember dataMember)
    {
      if (dataMember.AreYouAAndNotB(DataMemberContext.UDT, DataMemberContext.SystemUDT)
            && dataMember.AreYouNotA(DataMemberContext.ComplexType))
      {
        return true;
      }
      return false;
    }

    protected void InsideValueChanged(object sender, EventArgs e)
    {
      throw new InvalidOperationException("The change of the inside interfaceParameter is not allowed for a call!");
    }

    /// <summary>
    /// A member counts as unset when the guideline marks it as system global and its parameter
    /// value is still of the global value type.
    /// </summary>
    protected bool IsUnsetSystemGlobal(ICompileInterfaceMember dataMemberForm, IInterfaceParameter parameter)
    {
      return Block.InterfaceGuideline.IsSystemGlobal(dataMemberForm) && (parameter.Value.ValueType == InterfaceValueType.global);
    }
    
    /// <summary>
    /// Members typed DB_ANY are treated as user arrays, alongside members the helper reports as
    /// user array based.
    /// </summary>
    protected bool IsUserArray(ICompileInterfaceMember dataMemberForm)
    {
      return InterfaceMemberHelper.IsUserArrayBased(dataMemberForm) || (dataMemberForm.TypeData.OperandType==TypeSystem.TypeClass.TC_DB_BLOCK_DB_ANY);
    }

    protected bool IsGenericSystemArray(ICompileInterfaceMember dataMemberForm)
    {
      return InterfaceMemberHelper.IsGenericSystemArrayBased(dataMemberForm);
    }
    #endregion

    #region Data

    /// <summary>
    /// Output and Return share 1000, so ordering by this key cannot tell them apart, and Temp at
    /// 1500 sorts after both.
    /// </summary>
    private static readonly IDictionary<Section, int>
      s_OriginalSectionOrder = new Dictionary<Section, int>
      {
          {Section.Input, 0},
          {Section.InOut, 100},
          {Section.Output, 1000},
          {Section.Return, 1000},
          {Section.Temp, 1500}
      };
    protected struct InterfaceParameterInfo
    {
      public IInterfaceParameter InterfaceParameter { get; set; }
      public ICompileInterfaceMember DataMember { get; set; }
      public Section OriginalSection { get; set; }
      public VirtualSection VirtualSection { get; set; }
    }
    #endregion
  }
}
