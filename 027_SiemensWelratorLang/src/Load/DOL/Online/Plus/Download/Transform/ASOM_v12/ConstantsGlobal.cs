/*
 * ASOM_v12 ConstantsGlobal, identical to its ASOM_v11 base apart from the Parent object set at
 * construction.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.IxsaLor;
using Siemens.Welrator.Lang.DataTypes.DOLInternal.IxsaLor;
using Siemens.Welrator.Lang.Symbols.DOLInternal.Online;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class ConstantsGlobal : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.ConstantsGlobal
    {
        /// <summary>
        /// Replaces the Parent chosen by the ASOM_v11 base constructor with a fresh SWObject
        /// instance.
        /// </summary>
        public ConstantsGlobal() : base()
        {
            Parent = new SWObject();
        }
    }
}
