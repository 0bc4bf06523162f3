/*
 * A counter that always returns 0 and ignores its argument, including a null one.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices
{
    internal class NullCounter : IDeviceCounter
    {
        #region Public interface implementation

        public int Count(IDeviceCounterDto deviceCounterDto)
        {
            return 0;
        }

        #endregion
    }
}
