using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// The fixed address mapping of an I-device ("CreateFixedAddressMapping"): the transfer areas the device's
    /// description gives it from the start ("TransferAreaList").
    /// </summary>
    internal static class CreateFixedAddressMapping
    {
        /// <summary>One transfer area of the fixed mapping.</summary>
        internal struct TransferAreaStruct
        {
            /// <summary>The length of the input addresses, in bytes.</summary>
            public int InputAddressesLength { get; set; }

            /// <summary>The length of the output addresses, in bytes.</summary>
            public int OutputAddressesLength { get; set; }

            /// <summary>The type of the virtual submodule of the area.</summary>
            public IConfigObjectTypeInfo ConfigObjectTypeInfo { get; set; }

            public AMCommunicationType CommunicationType { get; set; }

            public string TransferAreaName { get; set; }
        }
    }
}
