/*
 * Gives the v04 IOaccessError a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class IOaccessError : ASOM_v03.IOaccessError {
        public IOaccessError() {
            Parent = new SWEventDefinition();
        }
    }
}
