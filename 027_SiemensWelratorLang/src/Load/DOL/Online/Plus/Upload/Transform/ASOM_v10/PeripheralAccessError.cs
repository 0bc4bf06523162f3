/*
 * ASOM_v10 PeripheralAccessError and PeripheralAccessErrorOB, derived from ASOM_v09. The event's
 * Parent is a new SWEventDefinition and the OB's a new OB, both set after the base constructors
 * run.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class PeripheralAccessError : ASOM_v09.PeripheralAccessError
    {
        public PeripheralAccessError() {
            Parent = new SWEventDefinition(); }
    }

    internal class PeripheralAccessErrorOB : ASOM_v09.PeripheralAccessErrorOB
    {
        public PeripheralAccessErrorOB() {
            Parent = new OB(); }
    }
}
