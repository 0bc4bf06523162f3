/*
 * Reuses the v10 SWEventDefinition with an EventDefinition parent. The v11 event classes, such as
 * ProgramCycle, LookAheadEvent and TimeOfDayEvent, take this class as their Parent, which gives a
 * chain that runs through EventDefinition.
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
    /// <summary>
    /// The base type is fully qualified because the bare name SWEventDefinition inside this
    /// namespace would refer to this class itself.
    /// </summary>
    class SWEventDefinition : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.SWEventDefinition
    {
        public SWEventDefinition() : base()
        {
            this.Parent = new EventDefinition();
        }

    }
}
