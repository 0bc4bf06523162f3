/*
 * Represents one backplane bus master. It caches the master's identity data and hands out modules
 * that are bound to it. The first call to LoadBackplaneBusMasterInformation reads that data
 * through a data record receiver from the factory, and later calls reuse the stored object. Each
 * CreateModule overload passes this instance and its own arguments straight to the factory, so all
 * module construction happens there.
 */
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;

namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    public class BackplaneBusMaster : IBackplaneBusMaster
    {
        private IFactory _factory;

        private IBackplaneBusMasterInformation _backplaneBusMasterInformation;

        public IBackplaneBusMasterInformation LoadBackplaneBusMasterInformation()
        {
            // A null field means the data has not been loaded yet. If the receiver throws, the
            // field is never assigned, so a later call tries the read again.
            if (_backplaneBusMasterInformation == null)
            {
                _backplaneBusMasterInformation = _factory.CreateDataRecordReceiver()
                                                    .LoadBackplaneBusMasterInformation();
            }

            return _backplaneBusMasterInformation;
        }

        /// <summary>
        /// Only code in this assembly can construct the master. The factory is kept for both the
        /// information load and module creation.
        /// </summary>
        internal BackplaneBusMaster(IFactory factory)
        {
            _factory = factory;
        }

        public IModule CreateModule(byte slot, byte slotOffset, ushort fSourceAddress, ushort fDestinationAddress)
        {
            return _factory.CreateModule(this, slot, slotOffset, fSourceAddress, fDestinationAddress);
        }

        public IModule CreateModule(byte slot, byte slotOffset, ushort fSourceAddress, ushort fDestinationAddress, byte fModuleIndex, byte numberOfAllFModules)
        {
            return _factory.CreateModule(this, slot, slotOffset, fSourceAddress, fDestinationAddress, fModuleIndex, numberOfAllFModules);
        }

        public IModule CreateModule(byte slot, byte slotOffset, ushort fSourceAddress, ushort fDestinationAddress, byte fModuleIndex, byte numberOfAllFModules, long baseId)
        {
            return _factory.CreateModule(this, slot, slotOffset, fSourceAddress, fDestinationAddress, fModuleIndex, numberOfAllFModules, baseId);
        }
    }
}
