/*
 * Holds the result of creating a transfer area: the virtual submodule, its name, address mapping
 * number, position number and virtual module position number. Each value is set by the constructor
 * and has a private setter, so the object does not change after construction.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect.ReturnObject
{
    internal class IDeviceTransferAreaReturnObject : IIDeviceTransferAreaReturnObject
    {
        #region CTORs

        public IDeviceTransferAreaReturnObject(ICoreObject virtualPnSubmodule, string name, int  addressMappingNumber, int positionNumber, int virtualModulePositionNumber)
        {
            VirtualPnSubmodule = virtualPnSubmodule;
            Name = name;
            AddressMappingNumber = addressMappingNumber;
            PositionNumber = positionNumber;
            VirtualModulePositionNumber = virtualModulePositionNumber;
        }
        #endregion

        #region IIDeviceTransferAreaReturnObject

        public string Name { get; private set; }

        public int AddressMappingNumber { get; private set; }

        public int PositionNumber { get; private set; }

        public int VirtualModulePositionNumber { get; private set; }

        public ICoreObject VirtualPnSubmodule { get; private set; }

        #endregion
    }
}
