/*
 * ASOM_v12 FC, inheriting from ASOM_v11 and only setting its Parent to a FunctionalObject.
 */
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class FC : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.FC
    {
        /// <summary>
        /// Although ASOM_v11 is imported, FunctionalObject binds to this namespace's type, which
        /// wins over using directives.
        /// </summary>
        public FC() : base()
        {
            Parent = new FunctionalObject();
        }
    }
}
