/*
 * Inherits the ASOM_v04 DataType unchanged apart from assigning this namespace's DataInterface as
 * Parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class DataType : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.DataType
    {
        public DataType()
        {
            this.Parent = new DataInterface();
        }
    }
}
