/*
 * ASOM_v10 MaxCycleTimeError, derived from ASOM_v09, with a new SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class MaxCycleTimeError : ASOM_v09.MaxCycleTimeError
    {
        public MaxCycleTimeError() {
            Parent = new SWEventDefinition(); }
    }
}
