/*
 * Block transformer for the v01 ASOM layout. It declares only a constructor, which installs a new
 * DataInterface as Parent, so its AStoES and TransformAStoES behaviour is entirely what
 * Transformer<DataInterface> provides.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Loader.AsomTransform.ExpandoIE;
using Siemens.Welrator.Lang.Features;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SymbolIntegration;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Welrator.Lang.BlockLogic.CodeOrigin.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.AS;
using Siemens.Welrator.PlcLanguages.ProgUnitFingerprinting.FingerprintService;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.ExpandoIE;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.CommonServices.Input;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Structures;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Diagnostics;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01
{
    class Block : Transformer<DataInterface>
    {
        public Block()
        {
            // Every Block instance creates its own DataInterface parent rather than sharing one.
            Parent = new DataInterface();
        }
    }
}
