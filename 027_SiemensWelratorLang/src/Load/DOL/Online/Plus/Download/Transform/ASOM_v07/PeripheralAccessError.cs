/*
 * The ASOM_v07 peripheral access error transformer reuses the ASOM_v06 behaviour and is chained to
 * this namespace's SWEventDefinition.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class PeripheralAccessError : ASOM_v06.PeripheralAccessError
    {
        public PeripheralAccessError()
        {
            Parent = new SWEventDefinition();
        }
    }
}
