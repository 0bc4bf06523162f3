/*
 * ASOM_v10 IOredundancyError and IOredundancyErrorOB derive from the ASOM_v09 types. Parent
 * becomes a new SWEventDefinition or a new OB respectively.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class IOredundancyError : ASOM_v09.IOredundancyError
    {
        public IOredundancyError() {
            Parent = new SWEventDefinition(); }
    }

    internal class IOredundancyErrorOB : ASOM_v09.IOredundancyErrorOB
    {
        public IOredundancyErrorOB() {
            Parent = new OB(); }
    }
}
