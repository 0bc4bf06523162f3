/*
 * Adapts the ASOM_v01 profile-event OB transformer for ASOM_v02 by inheritance. The class adds no
 * members besides its constructor, so all transformation behavior comes from
 * ASOM_v01.ProfileEventOB. The Transformator in this namespace registers an instance wrapped in a
 * ProfileEventOBAdapter, and that is how it is reached during download.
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
using Siemens.Welrator.Lang.Toolbox.Tia.Infrastructure;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    internal class ProfileEventOB : ASOM_v01.ProfileEventOB
    {
        public ProfileEventOB()
        {
            // The derived constructor body runs after the base one, so any Parent set by ASOM_v01
            // is replaced by this new OB.
            Parent = new OB();
        }
    }
}
