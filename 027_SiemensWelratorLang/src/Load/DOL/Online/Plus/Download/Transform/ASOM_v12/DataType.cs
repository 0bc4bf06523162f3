/*
 * ASOM_v12 DataType, which only sets its Parent to the ASOM_v12 DataInterface.
 */
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class DataType : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.DataType
    {
        /// <summary>
        /// Overwrites the Parent set by the ASOM_v11 base constructor.
        /// </summary>
        public DataType() : base()
        {
            Parent = new DataInterface();
        }
    }
}
