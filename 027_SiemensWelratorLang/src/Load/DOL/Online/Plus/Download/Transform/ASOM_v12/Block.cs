/*
 * ASOM_v12 Block, inheriting all transformation from ASOM_v11 and only re-pointing its Parent to
 * the ASOM_v12 DataInterface.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class Block : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.Block
    {
        /// <summary>
        /// DB and FunctionalObject use this type as their Parent, so their chain continues Block,
        /// DataInterface, SWObject.
        /// </summary>
        public Block() : base()
        {
            Parent = new DataInterface();
        }
    }
}
