using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData {
  /// <summary>
  /// Collects every call made from one block, split into calls with shared context data, calls with
  /// expected-value propagation only, and plain calls, and runs the variable-state transitions for
  /// each call as it is registered.
  /// </summary>
  [DebuggerDisplay("BN={BlockContextGroup.Block.Name}")]
  internal class GlobalFProgramBlockContext : IGlobalFProgramBlockContext {

    private readonly IGlobalTreeFactory m_GlobalTreeFactory;
    private readonly IEnumerable<GlobalContextGroupTransitionSelector> m_GlobalContextGroupTransitions;

    private readonly Dictionary<IGlobalFProgramCallContext, IGlobalFProgramCallLink> m_GlobalFProgramCallContextsWithGlobalContext = new Dictionary<IGlobalFProgramCallContext, IGlobalFProgramCallLink>();
    private readonly List<IGlobalFProgramCallContext> m_CallContexts = new List<IGlobalFProgramCallContext>();
    private readonly List<IGlobalFProgramCallWithPropagation> m_CallWithPropagations = new List<IGlobalFProgramCallWithPropagation>();

    public GlobalFProgramBlockContext(IBlockContextGroup blockContextGroup, IGlobalTreeFactory globalTreeFactory, IEnumerable<GlobalContextGroupTransitionSelector> globalContextGroupTransitions) {
      if(globalTreeFactory == null) {
        throw new ArgumentNullException("globalTreeFactory");
      }
      BlockContextGroup = blockContextGroup;
      m_GlobalTreeFactory = globalTreeFactory;
      m_GlobalContextGroupTransitions = globalContextGroupTransitions;
    }

    public IGlobalFProgramCallLink RegisterCall(uint globalContextDbDIntOffsetIndex, uint globalContextDbPropagationExpectationIndex, IGlobalFProgramCallContext callContext, IVariableContextState variableContextState) {
      // Caller numbers are the count of earlier calls with shared context, so they run 0, 1, 2 in
      // registration order. The number must be taken before the Add below, or the first caller
      // would get 1.
      uint callerNumber = (uint)m_GlobalFProgramCallContextsWithGlobalContext.Count;
      // Transitions run before the link is built, so the variable state already reflects this call
      // when the link is created.
      Transform(callContext, variableContextState);
      IGlobalFProgramCallLink link = m_GlobalTreeFactory.CreateGlobalFProgrammCallLink(callerNumber, callContext, globalContextDbDIntOffsetIndex, globalContextDbPropagationExpectationIndex);

      // Hier werden Calls eingetragen die sich unterschiedlicher Empfangskontexten bedienen.
      // Um bei Aenderung eines rufenden Empfangskontextes richtig zu vermessen duerfen sie
      // nicht unter gleicher Referenz fuehren. Dazu wird die callContext zu callLink mappig fuer
      // den Empfangskontext eingetragen. So ist eine Unterscheidung moeglich.
      m_GlobalFProgramCallContextsWithGlobalContext.Add(callContext, link);

      return link;
    }

    /// <summary>
    /// Registers a call with propagation but no shared context. It gets no caller number, and the
    /// same context may be added more than once.
    /// </summary>
    public IGlobalFProgramCallWithPropagation RegisterCall(IGlobalFProgramCallContext calledCallContext, uint globalContextDbPropagationExpectationIndex, IVariableContextState variableContextState) {
      Transform(calledCallContext, variableContextState);
      IGlobalFProgramCallWithPropagation link = m_GlobalTreeFactory.CreateGlobalFProgramCallWithPropagation(calledCallContext, globalContextDbPropagationExpectationIndex);
      m_CallWithPropagations.Add(link);
      return link;
    }

    /// <summary>
    /// Registers a plain call. Only the transitions run and the context is kept; no link is
    /// created.
    /// </summary>
    public void RegisterCall(IGlobalFProgramCallContext calledCallContext, IVariableContextState variableContextState) {
      Transform(calledCallContext, variableContextState);
      m_CallContexts.Add(calledCallContext);
    }



    /// <summary>
    /// A new collection is built on every read over the live lists, so calls registered later show
    /// up in the next read.
    /// </summary>
    public IGlobalFProgramCallContexts CallContexts {
      get {
        return m_GlobalTreeFactory.CreateGlobalFProgramCallContexts(m_CallContexts, m_GlobalFProgramCallContextsWithGlobalContext.Values, m_CallWithPropagations);
      }
    }

    public IBlockContextGroup BlockContextGroup {
      get;
    }

    /// <summary>
    /// Only calls registered with shared context have a caller number. For any other context this
    /// returns false with callerNumber 0, and 0 is also a valid number for the first caller.
    /// </summary>
    public bool TryGetCallerNumberOf(IGlobalFProgramCallContext callContext, out uint callerNumber) {
      callerNumber = 0u;
      IGlobalFProgramCallLink link;
      if(m_GlobalFProgramCallContextsWithGlobalContext.TryGetValue(callContext, out link)) {
        callerNumber = link.CallerNumber;
      }
      return link != null;
    }


    /// <summary>
    /// Every context group of this block is offered to the first selector that handles it. Groups
    /// with no selector are skipped. The jump labels for the call are released only after all
    /// transitions have run.
    /// </summary>
    private void Transform(IGlobalFProgramCallContext calledCallContext, IVariableContextState variableContextState) {
      foreach(IGlobalContextGroup contextGroup in BlockContextGroup) {
        GlobalContextGroupTransitionSelector transitionSelector = m_GlobalContextGroupTransitions.FirstOrDefault(t => t.Handles(contextGroup));
        if(transitionSelector != null) {
          // Der Lebenslauf des rufenden Datenbausteins ist nur in der gleichen Ausfuehrungsebene bzw AWP-Bundle von Interesse.
          // Der Lebensalauf des aufgerufenen Datenbausteins hingegen wenn er in anenen Ebene liegt.
          transitionSelector.Transition.Transform(variableContextState, BlockContextGroup, contextGroup, calledCallContext);
        }
      }
      // In den Kontextstates usere Koplfsoftware werden die JumpLabels gesammelt.
      // Nun sie zwischen Call und Return gesammelt wurden, kann finajssiert werden.
      variableContextState.UnregisterJumpLablesFor(calledCallContext);
    }

  }
}
