/*
 * Keeps the ASOM_v04 PeripheralAccessError behaviour and assigns this namespace's
 * SWEventDefinition as Parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class PeripheralAccessError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.PeripheralAccessError
    {
        public PeripheralAccessError()
        {
            Parent = new SWEventDefinition();
        }
    }
}
