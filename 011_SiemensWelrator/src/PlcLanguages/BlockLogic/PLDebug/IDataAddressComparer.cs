/*
 * Compares a debug data address with another debug address or with an ITisDataAddress, and reports
 * the result as an AddressCollision.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    internal interface IDataAddressComparer
    {
        AddressCollision Compare(IDebugDataAddress address1, IDebugDataAddress address2);

        AddressCollision Compare(IDebugDataAddress address1, ITisDataAddress address2);
    }
}
