/*
 * Gives the v04 PeripheralAccessError a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class PeripheralAccessError : ASOM_v03.PeripheralAccessError {
        public PeripheralAccessError() {
            Parent = new SWEventDefinition();
        }
    }
}
