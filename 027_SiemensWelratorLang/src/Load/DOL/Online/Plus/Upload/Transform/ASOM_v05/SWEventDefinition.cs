/*
 * Reuses the ASOM_v04 SWEventDefinition transformer and sets its Parent to a new EventDefinition
 * when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class SWEventDefinition : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.SWEventDefinition
    {
        public SWEventDefinition()
        {
            this.Parent = new EventDefinition();
        }
    }
}
