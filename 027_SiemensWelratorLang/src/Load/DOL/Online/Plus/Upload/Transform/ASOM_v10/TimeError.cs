/*
 * ASOM_v10 TimeError and TimeErrorOB, derived from ASOM_v09. They are parented by a new
 * SWEventDefinition and a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class TimeError : ASOM_v09.TimeError
    {
        public TimeError() {
            Parent = new SWEventDefinition(); }
    }

    internal class TimeErrorOB : ASOM_v09.TimeErrorOB
    {
        public TimeErrorOB() {
            Parent = new OB(); }
    }
}
