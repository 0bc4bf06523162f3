/*
 * Holds everything gathered about one call into a block: the called block's context, the
 * calculation context, the interface it is called through and a local call number. The overloaded
 * Add methods collect linked items into separate lists, and the properties expose those lists.
 * PropagationExpectationSignature is computed on its first read and cached. Wire maps a member of
 * the called interface onto the matching member of CallEvtalinble through the data member
 * resolver.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Diagnostics;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData {
  [DebuggerDisplay("BlockContext={BlockContext} CalculationContext={CalculationContext} CallsTo={CallsWithGlobalContext}")]
  internal class GlobalFProgramCallContext : IGlobalFProgramCallContext {

    /// <summary>
    /// The caller's block group. It may be null, and then PropagationExpectationSignature is 0.
    /// </summary>
    private readonly IBlockContextGroup m_PossibleCallerBlockContextGroup;
    private readonly List<IGlobalFProgramCallLink> m_CallLinks = new List<IGlobalFProgramCallLink>();
    private readonly List<IGlobalFProgramCallWithPropagation> m_CallsWithPropagationsOnlyWithoutLink = new List<IGlobalFProgramCallWithPropagation>();
    private readonly List<ICodeRepresentingCalculationFormulaContext> m_CalculationFormulaContexts = new List<ICodeRepresentingCalculationFormulaContext>();
    private readonly List<IGlobalFProgramJumpLabelCorrectionLink> m_GlobalJumpLabelCorrectionLinks = new List<IGlobalFProgramJumpLabelCorrectionLink>();
    /// <summary>
    /// Filled by the Add overload that takes an IGlobalFProgramCallContext, that is, calls that
    /// have neither a global context nor a propagation.
    /// </summary>
    private readonly List<IGlobalFProgramCallContext> m_CallswithoutGlobalContextAndPropagation = new List<IGlobalFProgramCallContext>();
    private readonly List<IReferenceWiringContext> m_ReferenceWirings = new List<IReferenceWiringContext>();
    private readonly List<IArrayReferenceGlobalFProgramContext> m_ArrayReferenceGlobalFProgramContexts = new List<IArrayReferenceGlobalFProgramContext>();

    private readonly IDataMemberResolver m_DataMemberResolver;
    private readonly IPropagationExpectationFactory m_PropagationExpectationFactory;

    /// <summary>
    /// Null until PropagationExpectationSignature is first read. After that the stored value is
    /// returned, so later changes to the groups or the factory are not picked up.
    /// </summary>
    private int? m_PropagationExpectationSignature;


    public GlobalFProgramCallContext(IBlockContextGroup possibleCallerBlockContextGroup, IGlobalFProgramBlockContext blockContext, ICalculationContext calculationContext, IBlockEvtalinble callEvtalinble, IDataMemberResolver dataMemberResolver, uint localCallNumberOfCallable, IPropagationExpectationFactory propagationExpectationFactory) {
      BlockContext = blockContext;
      CalculationContext = calculationContext;
      CallEvtalinble = callEvtalinble;
      m_PossibleCallerBlockContextGroup = possibleCallerBlockContextGroup;
      m_DataMemberResolver = dataMemberResolver;
      LocalCallNumberOfCallable = localCallNumberOfCallable;
      m_PropagationExpectationFactory = propagationExpectationFactory;
    }

    public IGlobalFProgramBlockContext BlockContext {
      get;
    }

    public ICalculationContext CalculationContext {
      get;
    }

    public IBlockEvtalinble CallEvtalinble {
      get;
    }

    public uint LocalCallNumberOfCallable {
      get;
    }

    public int PropagationExpectationSignature {
      get {
        if(!m_PropagationExpectationSignature.HasValue) {
          // The factory is asked only when a caller group exists and the called block's group has
          // a propagation expectation. For example, a null caller group always gives 0 without
          // calling the factory.
          if(m_PossibleCallerBlockContextGroup != null && BlockContext.BlockContextGroup.HasPropagationExpectation) {
            // The expectation depends on the caller block, the called block and the local call
            // number together. Only its ExpectationValue is kept.
            m_PropagationExpectationSignature = m_PropagationExpectationFactory.GetPropagationExpectation(m_PossibleCallerBlockContextGroup.Block, BlockContext.BlockContextGroup.Block, LocalCallNumberOfCallable).ExpectationValue;
          } else {
            m_PropagationExpectationSignature = 0;
          }
        }
        return m_PropagationExpectationSignature.Value;
      }
    }

    /// <summary>
    /// The Add overloads are chosen at compile time by the argument's static type. Each overload
    /// appends to exactly one list and never checks for duplicates.
    /// </summary>
    public void Add(IGlobalFProgramCallLink callLink) {
      m_CallLinks.Add(callLink);
    }

    public void Add(ICodeRepresentingCalculationFormulaContext calculationFormulaContext) {
      m_CalculationFormulaContexts.Add(calculationFormulaContext);
    }

    public void Add(IGlobalFProgramJumpLabelCorrectionLink correctionLink) {
      m_GlobalJumpLabelCorrectionLinks.Add(correctionLink);
    }

    public void Add(IGlobalFProgramCallWithPropagation callContetWithOutLink) {
      m_CallsWithPropagationsOnlyWithoutLink.Add(callContetWithOutLink);
    }

    public void Add(IGlobalFProgramCallContext callWithoutPropagation) {
      m_CallswithoutGlobalContextAndPropagation.Add(callWithoutPropagation);
    }

    public void Add(IReferenceWiringContext referenceWiringContext) {
      m_ReferenceWirings.Add(referenceWiringContext);
    }

    public void Add(IArrayReferenceGlobalFProgramContext arrayReferenceGlobalFProgramContext) {
      m_ArrayReferenceGlobalFProgramContexts.Add(arrayReferenceGlobalFProgramContext);
    }


    /// <summary>
    /// These properties return the backing lists themselves rather than copies, so a caller sees
    /// items that are added later.
    /// </summary>
    public IEnumerable<IGlobalFProgramCallLink> CallsWithGlobalContext {
      get {
        return m_CallLinks;
      }
    }
    public IEnumerable<IGlobalFProgramCallWithPropagation> CallsWithPropagationsOnly {
      get {
        return m_CallsWithPropagationsOnlyWithoutLink;
      }
    }
    public IEnumerable<IGlobalFProgramCallContext> CallsWithoutPropagationAndWithoutGlobalContext {
      get {
        return m_CallswithoutGlobalContextAndPropagation;
      }
    }

    public IEnumerable<IReferenceWiringContext> ReferenceWiringContexts {
      get {
        return m_ReferenceWirings;
      }
    }

    public IEnumerable<IArrayReferenceGlobalFProgramContext> ArrayReferenceGlobalFProgramContexts {
      get {
        return m_ArrayReferenceGlobalFProgramContexts;
      }
    }

    public IEnumerable<ICodeRepresentingCalculationFormulaContext> GlobalFormulaContexts {
      get {
        return m_CalculationFormulaContexts;
      }
    }

    public IEnumerable<IGlobalFProgramJumpLabelCorrectionLink> GlobalJumpLabelCorrectionLinks {
      get {
        return m_GlobalJumpLabelCorrectionLinks;
      }
    }


    /// <summary>
    /// Maps a member of the called interface onto the matching member of CallEvtalinble. This
    /// throws when CallEvtalinble is null.
    /// </summary>
    public ICompileInterfaceMember Wire(ICompileInterfaceMember member) {
      // Without CallEvtalinble there is no interface to resolve against, so the call fails at
      // once.
      if(CallEvtalinble == null) {
        throw new InvalidOperationException("This CallContext has noch CallEvtalinble. This should only happen in F-OB. And the F-OB has no Inputs/InOuts and Outputs to be matched.");
      }
      // The resolver searches CallEvtalinble.CompileInterfaceMembers for the member that
      // corresponds to the given one.
      return m_DataMemberResolver.Resolve<ICompileInterfaceMember>(CallEvtalinble.CompileInterfaceMembers, member);
    }

  }
}
