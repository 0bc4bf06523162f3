/*
 * Reuses the v10 TimeOfDayEvent unchanged except for its Parent, which becomes the v11
 * SWEventDefinition and, through it, an EventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomCompiler;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomCompiler.ECPLOnlineObject;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomLoading;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.AsomLoading.REAEntryIpo;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Conversion;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
using Siemens.Automation.CommonServices.Library.Base;
using Siemens.Automation.MetaDataToolbox;
using Siemens.Welrator.LangLibraries.BlockAction;
using Siemens.Welrator.PlcLanguages.Blocks;
using Siemens.Welrator.PlcLanguages.ECPLGenericTypes;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    /// <summary>
    /// Only the constructor is declared here, so every other member comes from the v10 base.
    /// </summary>
    class TimeOfDayEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.TimeOfDayEvent
    {
        public TimeOfDayEvent() : base()
        {
            // A new SWEventDefinition is created for each instance, so the parent object is not
            // shared across events.
            this.Parent = new SWEventDefinition();
        }

    }
}
