/*
 * Keeps the ASOM_v05 Block transform and changes only its Parent, which the constructor sets to a
 * new DataInterface.
 */
using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.BlockInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.SPLOMSPlusWorkarounds;
using Siemens.Welrator.Lang.Block.DOL.Online.Plus.Download.BlockInterface;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
    internal class Block : ASOM_v05.Block
    {
        public Block()
        {
            // The derived constructor body runs after the base constructor, so this assignment
            // replaces any Parent set there.
            Parent = new DataInterface();
        }
    }
}
