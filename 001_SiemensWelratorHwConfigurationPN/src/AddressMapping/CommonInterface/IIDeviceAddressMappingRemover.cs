namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.CommonInterface
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;

    /// <summary>Removes transfer areas of the address mapping of an I-device.</summary>
    public interface IIDeviceAddressMappingRemover
    {
        bool DeleteTransferAreas(ICoreObject interfaceSubmodule, IList<ICoreObject> transferAreasToDelete);
    }
}
