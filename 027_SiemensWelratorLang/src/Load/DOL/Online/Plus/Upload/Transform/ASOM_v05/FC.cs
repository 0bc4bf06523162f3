/*
 * Reuses the ASOM_v04 FC transformer and sets its Parent to a new FunctionalObject when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class FC : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.FC
    {
        public FC()
        {
            this.Parent = new FunctionalObject();
        }
    }
}
