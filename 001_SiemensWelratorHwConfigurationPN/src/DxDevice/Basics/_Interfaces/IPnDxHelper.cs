using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics._Interfaces
{
    /// <summary>
    /// Contract for virtual submodule cleanup, address lookup and transfer area deletion used by
    /// direct data exchange.
    /// </summary>
    internal interface IPnDxHelper
    {
        /// <summary>
        /// Deletes the virtualsubmodule.
        /// </summary>
        void DeleteVirtualSubmodule(ICoreObject virtualSubmodule);

        /// <summary>
        /// Gets the address object.
        /// </summary>
        /// <param name="device">The device.</param>
        IPropertyContainer GetAddressObject(ICoreObject device);

        /// <summary>
        /// Gets the IO type.
        /// </summary>
        /// <param name="submodule">The submodule.</param>
        int GetAddressIoType(ICoreObject submodule);

        /// <summary>
        /// Deletes connection, partners and other consistency objects of the virtual submodule and the TransferArea object.
        /// </summary>
        /// <param name="transferArea">The virtual submodule.</param>
        void DeleteTransferArea(ICoreObject transferArea);

        /// <summary>
        /// Deletes connection, partners and other consistency objects of the TransferArea object. Only the given number of partner object. 
        /// </summary>
        /// <param name="transferArea">Virtual Submodule.</param>
        /// <param name="numberOfPartner">Number of partners that should be deleted.</param>
        void DeleteTransferArea(ICoreObject transferArea, int numberOfPartner);

        /// <summary>
        /// Runs a check if the new address length is valid for the virtual submodule interfaces to link them with DDXA.
        /// Also this method checks if the logical address NG is valid for the interface module for this length.
        /// </summary>
        /// <param name="outputVirtualSubmodule">Virtual submodcule on the IO-Controller side.</param>
        /// <param name="linkedPartners">Linked partner of the output virtual submodule in the same project.</param>
        /// <param name="addressLength">The new address length.</param>
        /// <returns>Returns true if address length is valid.</returns>
        bool IsNewLengthSupported(IConfigBase outputVirtualSubmodule, ICoreObjectCollection linkedPartners, int addressLength);
    }
}
