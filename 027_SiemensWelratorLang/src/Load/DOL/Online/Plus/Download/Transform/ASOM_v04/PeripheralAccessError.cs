/*
 * Extends the v03 event class of the same name and sets Parent to the v04 SWEventDefinition.
 */
using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class PeripheralAccessError : In.PeripheralAccessError
    {
        public PeripheralAccessError()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
