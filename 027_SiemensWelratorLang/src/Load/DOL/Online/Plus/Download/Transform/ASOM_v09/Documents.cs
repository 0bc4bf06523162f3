/*
 * Derives the v09 Documents from ASOM_v08 and sets its Parent to a new SWObject.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class Documents : ASOM_v08.Documents
    {
        public Documents()
        {
            this.Parent = new SWObject();
        }
    }
}
