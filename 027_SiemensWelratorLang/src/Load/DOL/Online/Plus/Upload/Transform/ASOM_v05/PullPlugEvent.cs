/*
 * Reuses the ASOM_v04 PullPlugEvent transformer and sets its Parent to a new SWEventDefinition
 * when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class PullPlugEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.PullPlugEvent
    {
        public PullPlugEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
