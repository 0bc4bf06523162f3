/*
 * Reuses the v10 TransformationEvent with the v11 SWEventDefinition as Parent. No member other
 * than the constructor is declared here.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomCompiler;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomCompiler.ECPLOnlineObject;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomLoading;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomLoading.REAEntryIpo;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
using Siemens.Welrator.LangLibraries.BlockAction;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    class TransformationEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.TransformationEvent
    {
        public TransformationEvent() : base()
        {
            // This is assigned after the base constructor, so a Parent set in v10 is replaced. The
            // bare name resolves to the v11 SWEventDefinition in this namespace.
            this.Parent = new SWEventDefinition();
        }

    }
}
