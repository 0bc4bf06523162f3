/*
 * Builds the compile services for one PLUS code block and records which idents block renumbering
 * or renaming. The constructor registers four services in order: an immediate long table, an
 * expand service built on that table, a debug info compiler service, and a debug operand reader
 * that uses the debug service's creator. GetService sends requests for the make context to a
 * separate accessor and passes all other types to the base lookup. During compilation, blocking
 * idents are logged into two collections, and StoreResults hands both to the block's compile
 * information service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockConsistency;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler {
  /// <summary>
  /// Block compile context for PLUS code blocks.
  /// </summary>
  internal sealed class PlusCompileContext : CodeBlockCompileContext {
    /// <summary>
    /// Holds ident ref ids in the order they were logged, so it may contain duplicates; these are
    /// removed only when StoreResults runs.
    /// </summary>
    private readonly List<int> m_IdentsBlockingNumberChanges;
    /// <summary>
    /// Keyed by ident ref id, so logging the same ident again overwrites its offset and the last
    /// offset wins.
    /// </summary>
    private readonly PEDictionary<int, uint> m_IdentsBlockingNameChanges;

    public PlusCompileContext(IPlusCodeBlock plusCodeBlock)
      : base(plusCodeBlock) {
      m_IdentsBlockingNumberChanges = new List<int>();
      m_IdentsBlockingNameChanges = new PEDictionary<int, uint>();
      var dlcLocator = plusCodeBlock.DlcLocater();
      IFactory factory = dlcLocator.LoadDlc<IFactory>("Siemens.Welrator.PlcLanguages.MC7plus.Factory");
      // The expand service below receives this same wrapped table instance, so it shares the table
      // with the registered service.
      IImmediateLongTable immediateLongTable = new SplittableImmediateLongTable(factory.CreateImmediateLongTable());
      AddService(immediateLongTable);

      var identManager = (Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager)plusCodeBlock.IdentManager;
      bool littleEndian = plusCodeBlock.PLC.MDD.TisAttributes.LittleEndian;
      AddService(new PlusExpandServiceFactory().Create(identManager.IdentFactory, immediateLongTable, littleEndian, plusCodeBlock.Blocktype));

      IDebugInfoCompilerService debugInfoCompilerService = CreateDebugInfoCompilerService(dlcLocator.WorkingContext, plusCodeBlock);

      AddService(debugInfoCompilerService);

      IDebugOperandReader debugOperandReader;
      // When the debug switch is None, a null reader is registered instead, so a debug operand
      // reader is registered in either case.
      if (plusCodeBlock.DebugSwitch != Siemens.Welrator.PlcLanguages.PLInterface.DebugSwitch.None) {
        debugOperandReader = new DebugOperandReader(
          debugInfoCompilerService.GetDebugInfoCreator(),
          identManager,
          new BlockLogicExtraction(),
          new IdentInfoAdapter(),
          new PlusExpandUtilities());
      } else {
        debugOperandReader = new NullDebugOperandReader();
      }

      AddService(debugOperandReader);
    }

    public override T GetService<T>() {
      if (typeof(T) == typeof(IMakeContext)) {
        // The make context comes from MakeContextAccess, not from the services registered in the
        // constructor.
        return (T)(object)MakeContextAccess.TryGet();
      } else {
        return base.GetService<T>();
      }
    }

    public override void LogNameBlockingIdent(IIdent ident, UInt32 offset) {
      m_IdentsBlockingNameChanges[ident.RefId] = offset;
    }

    public override void LogNumberBlockingIdent(IIdent ident) {
      m_IdentsBlockingNumberChanges.Add(ident.RefId);
    }

    public override void StoreResults() {
      var updateCompileInformation = CodeBlock.GetLanguageService<IUpdateCompileInformation>();
      // Distinct drops repeated ref ids. For example, logging ids 5, 7 and 5 passes 5 and 7.
      updateCompileInformation.SetRenumberBlockingIdentsList(m_IdentsBlockingNumberChanges.Distinct());
      updateCompileInformation.SetRenameBlockingIdentsList(m_IdentsBlockingNameChanges);
    }

    private static IDebugInfoCompilerService CreateDebugInfoCompilerService(IWorkingContext workingContext, IPlusCodeBlock plusCodeBlock) {
      var factory = WorkingContextExtensionFacade.Instance.LoadDlc<IDebugInfoCompilerServiceFactory>(workingContext, typeof(IDebugInfoCompilerServiceFactory).FullName);
      return factory.CreateDebugInfoCompilerService(new SimpleUIdProvider(), plusCodeBlock);
    }

    /// <summary>
    /// Each instance counts from zero and pre-increments, so its first id is 1, then 2, and so on.
    /// Every debug info compiler service created here gets a new provider.
    /// </summary>
    private sealed class SimpleUIdProvider : Siemens.Welrator.PlcLanguages.PLInterface.IUIdProvider {
      private int m_CurrentUId;

      public int GetUId() {
        return ++m_CurrentUId;
      }
    }
  }
}
