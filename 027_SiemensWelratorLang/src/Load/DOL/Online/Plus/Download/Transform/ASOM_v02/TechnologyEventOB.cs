/*
 * Adapts the ASOM_v01 technology-event OB transformer for ASOM_v02 by inheritance. Apart from its
 * constructor it declares nothing, so every transformation step comes from
 * ASOM_v01.TechnologyEventOB. The Transformator of this namespace registers it inside a
 * TechnologyEventOBAdapter, and that is how download reaches it.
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
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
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

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    internal class TechnologyEventOB : ASOM_v01.TechnologyEventOB
    {
        public TechnologyEventOB()
        {
            // The derived constructor runs after the base constructor, so this new OB replaces any
            // Parent the ASOM_v01 class assigned.
            Parent = new OB();
        }
    }
}
