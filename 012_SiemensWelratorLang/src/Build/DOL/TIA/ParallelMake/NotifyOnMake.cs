/*
 * Forwards make-phase events to the INotifyOnCompile observers after dropping any
 * BlockCompileSupport instances and ordering the rest by their Ordering value. All events share
 * one MakeContextForEventing built from the PLC info, the selection and a wrapping logger.
 * Preparation and interface-compile events are suppressed when the workflow aborts. Per-block
 * events temporarily redirect that logger to the block's feedback context. The final compile event
 * is delivered in reverse order.
 */
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Notification;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Notification.LegacyEventingAdapters;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Compiler.Service;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake
{
  internal class NotifyOnMake : INotifyOnMake
  {
    /// <summary>
    /// Stays an empty list when no observers are passed; otherwise SortObserver replaces it with a
    /// filtered, sorted copy.
    /// </summary>
    List<INotifyOnCompile> m_CompileEventObserver = new List<INotifyOnCompile>();
    readonly MakeContextForEventing m_MakeContext;

    public NotifyOnMake(IReadOnlyList<INotifyOnCompile> observer, VELVOTROInfo plcInfo, IParallelMakeSelection selection, IParallelMakeLogger logger)
    {
      if (observer == null)
        throw new ArgumentNullException(nameof(observer));
      if (plcInfo == null)
        throw new ArgumentNullException(nameof(plcInfo));
      if (selection == null)
        throw new ArgumentNullException(nameof(selection));
      if (logger == null)
        throw new ArgumentNullException(nameof(logger));

      SortObserver(observer);
      m_MakeContext = new MakeContextForEventing(plcInfo, new LoggerForEventing(logger), selection);
    }

    public void OnPreparationDone(bool abortMakeWorkflow)
    {
      if (abortMakeWorkflow)
        return;

      var arguments = new CompileEventArguments(m_MakeContext);

      foreach (var compileEventObserver in m_CompileEventObserver)
        compileEventObserver.OnPreparationDone(arguments);
    }

    public void OnInterfacesCompiled(bool abortMakeWorkflow)
    {
      if (abortMakeWorkflow)
        return;

      // Observers receive the interfaces-compiled phase through OnCallsUpdated.
      var arguments = new CallsUpdatedEventArguments(m_MakeContext);

      foreach (var compileEventObserver in m_CompileEventObserver)
        compileEventObserver.OnCallsUpdated(arguments);
    }

    public void OnFinishedBlockCompile(IIECPLObject block, bool compileResult)
    {
      if (block == null)
        throw new ArgumentNullException(nameof(block));

      var blockLogicBlock = block as IBlock;
      // Blocks that are not IBlock instances produce no notification.
      if (blockLogicBlock == null || m_MakeContext == null)
        return;

      ((LoggerForEventing.IReplacableLoggerForEventing)m_MakeContext.Log).ReplaceLogger(blockLogicBlock.FeedbackContext);
      // The using scope restores the original logger even if an observer throws, so later events
      // do not log into this block's feedback context.
      using (OnDispose.Invoke(() => ((LoggerForEventing.IReplacableLoggerForEventing)m_MakeContext.Log).ResetLogger()))
      {
        var arguments = new CompileEventArguments(m_MakeContext);
        // Example: a compileResult of false gives MakeState.CompileFailed for every observer of
        // this block.
        MakeState makeState = compileResult ? MakeState.CompileSuccessful : MakeState.CompileFailed;

        foreach (var compileEventObserver in m_CompileEventObserver)
          compileEventObserver.OnFinishedBlockCompile(arguments, blockLogicBlock, makeState);
      }
    }

    public void OnCompileFinished(bool overallCompileResult, IEnumerable<IBlockInfo> compiledBlocks, bool isFinalPhase)
    {
      MakeState makeState = overallCompileResult ? MakeState.CompileSuccessful : MakeState.CompileFailed;
      // Each block info is reduced to its core object, and the list is built once, so every
      // observer receives the same list.
      var argument = new FinishedCompileArguments(m_MakeContext, makeState, compiledBlocks.Select(b => b.IECPLObject.CoreObject).ToList(), isFinalPhase);

      // Observers hear about the finish in the opposite of their set order; the stored order
      // stays as it is for later notifications.
      foreach (var observer in Enumerable.Reverse(m_CompileEventObserver))
      {
        observer.OnCompileFinished(argument);
      }
    }

    private void SortObserver(IReadOnlyList<INotifyOnCompile> observer)
    {
      if (observer.Count == 0)
        return;
      // BlockCompileSupport observers are excluded from every notification of this instance.
      m_CompileEventObserver = observer.Where(o => !(o is BlockCompileSupport)).ToList();
      // Sorts ascending by Ordering: observers with Ordering 3 and 1 are notified 1 then 3, and
      // OnCompileFinished calls them 3 then 1.
      m_CompileEventObserver.Sort((x, y) => x.Ordering - y.Ordering);
    }
  }
}
