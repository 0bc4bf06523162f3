/*
 * Combines the download ITransform contracts, IPlusAbstractTransformatorPrivate and
 * ILoadContextWithoutOms into one transformator, adding a parameterless Transform that returns
 * Error, the load context and its data, settable guarded ConfiguredTypes and PlcProgram objects,
 * and an ErrorElement string.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.Download.Transform;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator
{
    internal interface IPlusDownloadAbstractTransformatorPrivate :
        ITransform,
        Siemens.Welrator.PlcLanguages.BlockLogic.Online.Transform.ITransform,
        IPlusAbstractTransformatorPrivate,
        ILoadContextWithoutOms
   {
    	Error Transform();
		IPlusLoadContextData LoadContextData { get; }
		IPlusLoadContext LoadContext { get; }
		GuardedObject ConfiguredTypes { get; set; }
		GuardedObject PlcProgram { get; set; }
		string ErrorElement { get; }
    }
}
