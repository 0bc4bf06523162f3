/*
 * Reuses the ASOM_v04 TimeError transformer and sets its Parent to a new SWEventDefinition when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class TimeError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.TimeError
    {
        public TimeError()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
