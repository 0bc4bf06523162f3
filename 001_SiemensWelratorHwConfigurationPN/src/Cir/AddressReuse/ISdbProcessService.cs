/*
 * Declares how address information is read from a system data block: Profibus blocks also need a
 * rack number, while Profinet blocks need only the block.
 */
using Siemens.Welrator.HwConfiguration.Basics.SystemData;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse
{
    internal interface ISdbProcessService
    {
        void ProcessAddressInfoFromProfibusSdb(ISystemDataBlock sdb, int rackNumber);
        void ProcessAddressInfoFromProfinetSdb(ISystemDataBlock sdb);
    }
}
