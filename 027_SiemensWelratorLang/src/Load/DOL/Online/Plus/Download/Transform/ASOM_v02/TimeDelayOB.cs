/*
 * Adapts the ASOM_v01 time-delay OB transformer for ASOM_v02 by inheritance. Apart from its
 * constructor it declares nothing, so every transformation step comes from ASOM_v01.TimeDelayOB.
 * The Transformator of this namespace registers it inside a TimeDelayOBAdapter, and that is how
 * download reaches it.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockInterface.Adapter.SplOmsPlus;
using Siemens.Welrator.Lang.BlockInterface.Adapter.SplOmsPlus.Assignments;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.Assignments;
using Siemens.Welrator.Lang.Documents.DocumentService.TIA;
using Siemens.Welrator.Lang.Documents.DocumentService.TIA.Internal;
using Siemens.Welrator.Lang.Hwcn;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang.Online.StructuredValue;
using Siemens.Welrator.Lang.Online.Values;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.Signature.Descriptors;
using Siemens.Welrator.Lang.OOC;
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.Lang.SwTarget.Internal.SwTarget;
using Siemens.Welrator.Lang.Toolbox.Tia.Download;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Toolbox.Tia.Infrastructure;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using TagEditor = Siemens.Welrator.Lang.Toolbox.Tia.TagEditor;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    internal class TimeDelayOB : ASOM_v01.TimeDelayOB
    {
        public TimeDelayOB()
        {
            // The derived constructor runs after the base constructor, so this new OB replaces any
            // Parent the ASOM_v01 class assigned.
            Parent = new OB();
        }
    }
}
