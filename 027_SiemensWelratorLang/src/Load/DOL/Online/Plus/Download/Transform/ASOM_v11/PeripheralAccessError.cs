/*
 * Keeps the v10 peripheral access error event but sets its Parent to the v11 SWEventDefinition,
 * whose own Parent is an EventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    class PeripheralAccessError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.PeripheralAccessError
    {
        public PeripheralAccessError() : base()
        {
            Parent = new SWEventDefinition();
        }
    }
}
