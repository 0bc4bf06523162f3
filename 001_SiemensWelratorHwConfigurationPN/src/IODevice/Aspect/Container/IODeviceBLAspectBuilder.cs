using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.Aspect.Container
{
    /// <summary>
    /// A BLAspect container booster, containing IOController and IODevice container booster
    /// </summary>
    internal class IODeviceBLAspectBuilder : IIODeviceBLAspectBuilder
    {
        /// <summary>
        /// Property IODeviceIOConnector is used to store ICoreObject passed in c'tor.
        /// </summary>
        private readonly ICoreObject m_IoDeviceIoConnector;

        /// <summary>
        /// Property BuilderHelper is used to store IBLAspectBuilderHelper passed into the c'tor.
        /// </summary>
        private readonly IBLAspectBuilderHelper m_BuilderHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="IODeviceBLAspectBuilder"/> class.
        /// </summary>
        /// <param name="ioDeviceIoConnector">The IO device io connector.</param>
        /// <param name="builderHelper">The builder helper.</param>
        /// <exception cref="System.ArgumentNullException">thrown if ioDeviceIoConnector or builderHelper is null.</exception>
        public IODeviceBLAspectBuilder(ICoreObject ioDeviceIoConnector, IBLAspectBuilderHelper builderHelper)
        {
            this.m_IoDeviceIoConnector = ioDeviceIoConnector ?? throw new ArgumentNullException(nameof(ioDeviceIoConnector));
            this.m_BuilderHelper = builderHelper ?? throw new ArgumentNullException(nameof(builderHelper));
        }

        /// <summary>
        /// Builds an instance of IIODeviceBLAspectContainer
        /// </summary>
        /// <param name="iODeviceBLAspectDto">IODevice container booster containing IOController and IODevice Information</param>
        /// <param name="ioControllerDto">IOController IODeviceContainer booster containing IOController and IODevice Information</param>
        /// <returns>IIODeviceBLAspectContainer</returns>
        /// <exception cref="System.ArgumentNullException">thrown if iODeviceBLAspectDto or ioControllerDto is null.</exception>
        public IIODeviceBLAspectContainer Build(IIODeviceBLAspectDto iODeviceBLAspectDto, IIOControllerBLAspectDto ioControllerDto)
        {
            if (iODeviceBLAspectDto == null)
            {
                throw new ArgumentNullException(nameof(iODeviceBLAspectDto));
            }

            if (ioControllerDto == null)
            {
                throw new ArgumentNullException(nameof(ioControllerDto));
            }

            // The redundant partner is used only when all four conditions hold: the device is R1
            // capable, it has a partner, the PLC is redundant, and the device is already assigned.
            if (iODeviceBLAspectDto.IsR1CapableIoDevice
                && iODeviceBLAspectDto.HasRedundantPartner
                && ioControllerDto.IsRedundantPlc
                && iODeviceBLAspectDto.IsIoDIMAlreadyAssigned)
            {
                //Get the redundant partner connector of the IODevice and use it in assign operation
                ICoreObject redundantPartnerIoConnector = this.m_BuilderHelper.GetRedundantPartnerIoConnector(this.m_IoDeviceIoConnector);
                // If the partner is missing or already assigned, the original connector is used,
                // so Build always returns a container.
                if (redundantPartnerIoConnector != null && !this.m_BuilderHelper.IsAlreadyAssigned(redundantPartnerIoConnector))
                {
                    return new IODeviceBLAspectContainer(redundantPartnerIoConnector);
                }
            }

            return new IODeviceBLAspectContainer(this.m_IoDeviceIoConnector);
        }
    }
}
