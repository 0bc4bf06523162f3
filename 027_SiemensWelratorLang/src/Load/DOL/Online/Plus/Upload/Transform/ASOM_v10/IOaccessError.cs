/*
 * ASOM_v10 IOaccessError and IOaccessErrorOB, derived from ASOM_v09. The event's Parent is a new
 * SWEventDefinition and the OB's a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class IOaccessError : ASOM_v09.IOaccessError
    {
        public IOaccessError() {
            Parent = new SWEventDefinition(); }
    }

    internal class IOaccessErrorOB : ASOM_v09.IOaccessErrorOB
    {
        public IOaccessErrorOB() {
            Parent = new OB(); }
    }
}
