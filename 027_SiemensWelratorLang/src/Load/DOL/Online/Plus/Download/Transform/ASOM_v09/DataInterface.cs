/*
 * Derives the v09 DataInterface from ASOM_v08 and sets its Parent to a new SWObject.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class DataInterface : ASOM_v08.DataInterface
    {
        public DataInterface()
        {
            this.Parent = new SWObject();
        }
    }
}
