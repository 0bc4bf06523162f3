/*
 * Gives the v04 IOredundancyError a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class IOredundancyError : ASOM_v03.IOredundancyError {
        public IOredundancyError() {
            Parent = new SWEventDefinition();
        }
    }
}
