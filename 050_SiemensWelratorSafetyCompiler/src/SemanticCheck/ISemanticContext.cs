/*
 * Shared state for semantic rules: the current CPU, plain tree, block, network and node can be
 * both set and read, next to helpers for KOP/FUP content and for explicit comm block callers.
 * FRuntimegroup and CurrentNetworksDisplayNumber are get-only, so the implementation supplies
 * them, and ISemanticRule.Check receives this context.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck {
  internal enum SemanticContextSectionType {
    Cpu,
    Runtimegroup,
    Block,
    Network
  }

  internal interface ISemanticContext {
    IFeedbackEntry Section { get; }
    ITreeEnumeration PlainTrees { get; set; }

    /// <summary>
    /// Write-only: the section kind can be set here but cannot be read back through this interface.
    /// </summary>
    SemanticContextSectionType SemanticContextSectionType { set; }
    IFCpu CurrentCpu { get; set; }
    IFRuntimegroup FRuntimegroup { get; }
    IPlainTree CurrentPlainTree { get; set; }
    IFBlock CurrentFBlock { get; set; }
    IFNet CurrentNetwork { get; set; }
    int CurrentNetworksDisplayNumber { get; }
    IFNode CurrentNode { get; set; }

    IPlainSourceBlockContent GetKopFupContent();
    IPlainSourceBlockContent GetKopFupContent(IFBlock fBlock);
    ISemanticAnalyzer Analyzer { get; set; }
    uint MaxPathNumber { get; set; }
    List<SemanticNetworkInfo> NetworkInfos { get; }

    List<string> UsedRcvInputParameters { get; }

    IEnumerable<IFBlock> MainSafetyBlocks { get; }
    bool IsExplicitCommBlockCaller(IFBlock callInfoCalledBlock);
    BlockName GetExplicitCommBlockCallerBlockName(IFBlock callInfoCalledBlock);
  }
}
