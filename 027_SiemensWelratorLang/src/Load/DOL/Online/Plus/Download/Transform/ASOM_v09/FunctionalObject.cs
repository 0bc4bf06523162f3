/*
 * Derives the v09 FunctionalObject from ASOM_v08 and sets its Parent to a new Block.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class FunctionalObject : ASOM_v08.FunctionalObject
    {
        public FunctionalObject()
        {
            this.Parent = new Block();
        }
    }
}
