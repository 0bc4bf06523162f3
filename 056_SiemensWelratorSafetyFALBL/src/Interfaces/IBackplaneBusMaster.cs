/*
 * Contract for a bus master that reports its own information and creates IModule objects from a
 * slot, slot offset and F-source and F-destination addresses.
 */
namespace Siemens.Welrator.Safety.F_AL.BL.Interfaces
{
    public interface IBackplaneBusMaster
    {
        IBackplaneBusMasterInformation LoadBackplaneBusMasterInformation();

        IModule CreateModule(byte slot, byte slotOffset, ushort fSourceAddress, ushort fDestinationAddress);

        IModule CreateModule(byte slot, byte slotOffset, ushort fSourceAddress, ushort fDestinationAddress,
            byte fModuleIndex, byte numberOfAllFModules);

        /// <summary>
        /// Adds a long base ID to the previous overload.
        /// </summary>
        IModule CreateModule(byte slot, byte slotOffset, ushort fSourceAddress, ushort fDestinationAddress,
            byte fModuleIndex, byte numberOfAllFModules, long baseId);
    }
}
