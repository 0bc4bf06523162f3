/*
 * Reuses the ASOM_v04 MaxCycleTimeError transformer and sets its Parent to a new SWEventDefinition
 * when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class MaxCycleTimeError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.MaxCycleTimeError
    {
        public MaxCycleTimeError()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
