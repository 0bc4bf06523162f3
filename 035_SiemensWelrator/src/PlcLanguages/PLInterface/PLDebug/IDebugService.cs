using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// Entry point that hands out per-controller debug objects and syntax checkers.
/// </summary>
[PublicUse()]
public interface IDebugService : IDlc
{
    /// <summary>
    /// Returns the debug device for one controller target; call once per target and reuse it.
    /// </summary>
    IDebugDevice GetDevice(ICoreObject controllerTarget);

    /// <param name="identManager">the IM needed by the syntaxcheck</param>        
    IDebugSyntaxCheck GetSyntaxCheck(IIdentManagerExternal identManager, ICoreObject controllerTarget,
        IFeedbackContext feedback);

    /// <summary>
    /// This overload takes its context from the block, so no ident manager needs to be passed.
    /// </summary>
    IDebugSyntaxCheck GetSyntaxCheck(ICoreObject coreBlock, IFeedbackContext feedback);

    /// <summary>
    /// Returns the job ids of all FCs which are synchronizer blocks.
    /// </summary>
    int[] SynchronizerJobIds { get; }

    /// <summary>
    /// Resolves a numeric resource id into its text for the given target.
    /// </summary>
    string GetStringFromRid(ICoreObject target, uint rid);
};
