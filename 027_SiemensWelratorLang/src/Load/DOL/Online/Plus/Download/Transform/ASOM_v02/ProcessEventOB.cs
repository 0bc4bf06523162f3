/*
 * Reuses the ASOM_v01 process-event OB transformer for ASOM_v02. It declares only a constructor,
 * so every transformation step comes from the base class.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.Lang.Toolbox.Tia.Download;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Toolbox.Tia.Infrastructure;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    internal class ProcessEventOB : ASOM_v01.ProcessEventOB
    {
        public ProcessEventOB()
        {
            // This is assigned after the base constructor has run, so this new OB is the Parent
            // the instance keeps.
            Parent = new OB();
        }
    }
}
