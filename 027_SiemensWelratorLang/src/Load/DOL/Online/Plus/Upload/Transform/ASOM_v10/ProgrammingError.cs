/*
 * ASOM_v10 ProgrammingError and ProgrammingErrorOB, derived from ASOM_v09. The event's Parent is a
 * new SWEventDefinition and the OB's a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class ProgrammingError : ASOM_v09.ProgrammingError
    {
        public ProgrammingError() {
            Parent = new SWEventDefinition(); }
    }

    internal class ProgrammingErrorOB : ASOM_v09.ProgrammingErrorOB
    {
        public ProgrammingErrorOB() {
            Parent = new OB(); }
    }
}
