using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete.Attributes
{
    /// <summary>
    /// Reads and writes the sender and receiver flags on an interface submodule.
    /// </summary>
    internal interface IPnDxAttributeUtility
    {
        /// <summary>Checks if Olc is a sender.</summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        bool InterfaceIsSender(ICoreObject interfaceSubmodule);

        /// <summary>Checks if Olc is a receiver.</summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        bool InterfaceIsReceiver(ICoreObject interfaceSubmodule);

        /// <summary>Sets the interface is sender flag.</summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="isSender">if set to <c>true</c> [is sender].</param>
        void SetInterfaceIsSender(ICoreObject interfaceSubmodule, bool isSender);

        /// <summary>Sets the interface is receiver flag.</summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="isReceiver">if set to <c>true</c> [is receiver].</param>
        void SetInterfaceIsReceiver(ICoreObject interfaceSubmodule, bool isReceiver);
    }
}
