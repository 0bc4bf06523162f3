/*
 * Reuses the ASOM_v04 StartupOB transformer and sets its Parent to a new OB when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class StartupOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.StartupOB
    {
        public StartupOB()
        {
            this.Parent = new OB();
        }
    }
}
