using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.Aspect.Container
{
    /// <summary>
    /// Data container of IOController data
    /// </summary>
    /// <seealso cref="Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.Aspect.Container.IIOControllerBLAspectDto" />
    internal class IOControllerBLAspectDto : IIOControllerBLAspectDto
    {
        /// <summary>
        /// Gets a value indicating whether the plc is a redundant plc.
        /// </summary>
        /// <value>
        /// <c>true</c> if this plc is redundant plc; otherwise, <c>false</c>.
        /// </value>
        public bool IsRedundantPlc { get { return this.m_IsRedundantPlc.Value; } }

        /// <summary>
        /// The PLC IO connector
        /// </summary>
        private readonly ICoreObject m_PlcIoConnector;

        /// <summary>
        /// The BLAspect builder helper
        /// </summary>
        private readonly IBLAspectBuilderHelper m_BLAspectBuilderHelper;

        /// <summary>
        /// The is redundant PLC cached value
        /// </summary>
        private Lazy<bool> m_IsRedundantPlc;

        /// <summary>
        /// Initializes a new instance of the <see cref="IOControllerBLAspectDto"/> class.
        /// </summary>
        /// <param name="plcIoConnector">The PLC io connector.</param>
        /// <param name="blAspectBuilderHelper">The bl aspect builder helper.</param>
        /// <exception cref="System.ArgumentNullException">
        /// thrown if plcIoConnector or blAspectBuilderHelper is null.
        /// </exception>
        public IOControllerBLAspectDto(ICoreObject plcIoConnector, IBLAspectBuilderHelper blAspectBuilderHelper)
        {
            this.m_PlcIoConnector = plcIoConnector ?? throw new ArgumentNullException(nameof(plcIoConnector));
            this.m_BLAspectBuilderHelper = blAspectBuilderHelper ?? throw new ArgumentNullException(nameof(blAspectBuilderHelper));
            // The redundancy query runs only on the first read of IsRedundantPlc, and its result
            // is cached for the life of this object.
            this.m_IsRedundantPlc = new Lazy<bool>(() => { return this.m_BLAspectBuilderHelper.IsRedundantPlc(plcIoConnector); });
        }
    }
}
