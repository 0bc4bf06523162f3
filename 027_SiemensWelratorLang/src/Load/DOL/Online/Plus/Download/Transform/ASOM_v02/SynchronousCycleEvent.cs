/*
 * Adapts the ASOM_v01 synchronous-cycle event transformer for ASOM_v02 through inheritance. It
 * declares only a constructor, so every transformation step comes from
 * ASOM_v01.SynchronousCycleEvent. Its Parent chain runs through this namespace:
 * SynchronousCycleEvent points to the ASOM_v02 SWEventDefinition, whose own constructor points to
 * a new EventDefinition.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockInterface.Adapter.SplOmsPlus;
using Siemens.Welrator.Lang.BlockInterface.Adapter.SplOmsPlus.Assignments;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.Assignments;
using Siemens.Welrator.Lang.Documents.DocumentService.TIA;
using Siemens.Welrator.Lang.Documents.DocumentService.TIA.Internal;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang.Loader.PlcContent.Providers;
using Siemens.Welrator.Lang.Loader.PlcContent.Tags;
using Siemens.Welrator.Lang.Loader.PlcContent.Tags.TagAttributes;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Extensions;
using Siemens.Welrator.Lang.Model.Utilities;
using Siemens.Welrator.Lang.Online.UDT;
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.Lang.Toolbox.Tia.Download;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Toolbox.Tia.Infrastructure;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using ValueContainer = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ValueContainer;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    internal class SynchronousCycleEvent : ASOM_v01.SynchronousCycleEvent
    {
        public SynchronousCycleEvent()
        {
            // Name lookup finds the SWEventDefinition declared in this namespace before any
            // imported one. This assignment also runs after the base constructor, so it is the
            // Parent the instance keeps.
            Parent = new SWEventDefinition();
        }
    }
}
