/*
 * Reuses the ASOM_v04 PeripheralAccessError transformer and sets its Parent to a new
 * SWEventDefinition when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class PeripheralAccessError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.PeripheralAccessError
    {
        public PeripheralAccessError()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
