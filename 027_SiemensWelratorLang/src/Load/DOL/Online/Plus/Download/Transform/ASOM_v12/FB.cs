/*
 * ASOM_v12 FB, which only sets its Parent to the ASOM_v12 FunctionalObjectWithDB.
 */
using Siemens.Welrator.Lang.Blocks.DOLInternal.Online;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class FB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.FB
    {
        /// <summary>
        /// The resulting chain is FB, FunctionalObjectWithDB, FunctionalObject, Block.
        /// </summary>
        public FB() : base()
        {
            Parent = new FunctionalObjectWithDB();
        }
    }
}
