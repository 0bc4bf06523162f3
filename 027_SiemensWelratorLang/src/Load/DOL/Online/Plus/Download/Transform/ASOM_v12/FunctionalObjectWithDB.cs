/*
 * ASOM_v12 FunctionalObjectWithDB, which only changes its Parent to the ASOM_v12 FunctionalObject.
 */
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class FunctionalObjectWithDB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.FunctionalObjectWithDB
    {
        /// <summary>
        /// FB points here, so this link sits between FB and FunctionalObject.
        /// </summary>
        public FunctionalObjectWithDB() : base()
        {
            Parent = new FunctionalObject();
        }
    }
}
