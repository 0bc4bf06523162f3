/*
 * ASOM_v12 DB, which only changes its Parent to the ASOM_v12 Block.
 */
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class DB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.DB
    {
        /// <summary>
        /// Block here binds to the type in this namespace, not to any imported one.
        /// </summary>
        public DB() : base()
        {
            Parent = new Block();
        }
    }
}
