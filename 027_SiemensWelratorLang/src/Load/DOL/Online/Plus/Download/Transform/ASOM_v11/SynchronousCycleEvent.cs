/*
 * Reuses the v10 SynchronousCycleEvent and sets its Parent to the v11 SWEventDefinition. The bare
 * name resolves to that class because types in the current namespace take precedence over those
 * from using directives.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomCompiler;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomCompiler.ECPLOnlineObject;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomLoading;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Blocks;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    class SynchronousCycleEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.SynchronousCycleEvent
    {
        public SynchronousCycleEvent() : base()
        {
            // This is assigned after base(), so this value prevails over any Parent set by the v10
            // constructor.
            this.Parent = new SWEventDefinition();
        }
    }
}
