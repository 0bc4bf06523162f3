/*
 * Reuses the ASOM_v04 TechnologyEvent transformer and sets its Parent to a new SWEventDefinition
 * when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class TechnologyEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.TechnologyEvent
    {
        public TechnologyEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
