/*
 * Answers questions about a software controller target: which working context it belongs to,
 * whether IECPL is disabled for it, and which feature set provider it uses.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Online.RequiredServices;

internal interface ITargetInfoProvider
{
    /// <summary>
    /// Checks membership for a given context, whereas GetWorkingContextOf returns the target's own
    /// context.
    /// </summary>
    bool BelongsToWorkingContext(IWorkingContext workingContext, ISwControllerTarget target);

    IWorkingContext GetWorkingContextOf(ISwControllerTarget target);

    bool IsIECPLDisabledFor(ISwControllerTarget target);

    IFeatureSetProvider GetFeatureSetProvider(ISwControllerTarget target);

}
