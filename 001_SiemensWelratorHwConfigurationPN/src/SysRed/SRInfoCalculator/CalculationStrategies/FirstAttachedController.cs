/*
 * Wraps a CPU object and exposes four timing values read from its config object. Each property
 * calls a private getter that reads the attribute again on every access. Nothing is cached, so a
 * change to the configuration shows up on the next read.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.CalculationStrategies
{
    using System;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

    internal class FirstAttachedController : IFirstAttachedController
    {
        /// <summary>
        /// Fallback value used when the CPU config has no PnIoMaxRoundtripDelay attribute.
        /// </summary>
        private const int s_DefaultValueOfPnIoMaxRoundtripDelay = 30;
        /// <summary>
        /// Fallback value used when the CPU config has no PnIoCPUResponseDelay attribute.
        /// </summary>
        private const int s_DefaultPnIoCPUResponseDelay = 2;

        #region members
        private readonly ICoreObject m_Controller;
        #endregion members

        #region properties
        public int PnIoCPULoss
        {
            get
            {
                return GetPnIoCPULoss();
            }
        }


        public int PnIoCPUSU
        {
            get
            {
                return GetPnIoCPUSU();
            }
        }


        public int PnIoMaxRoundtripDelay
        {
            get
            {
                return GetPnIoMaxRoundtripDelay();
            }
        }


        public int PnIoCPUResponseDelay
        {
            get
            {
                return GetPnIoCPUResponseDelay();
            }
        }
        #endregion //properties

        #region methods
        public FirstAttachedController(ICoreObject controller)
        {
            m_Controller = controller ?? throw new ArgumentNullException(nameof(controller));
            // Only CPU objects are accepted. Any other device item type fails construction with
            // ArgumentException, after the null check.
            if (!DeviceItemType.IsCpu(controller))
            {
                throw new ArgumentException("controller parameter is not a Cpu type");
            }
        }

        private int GetPnIoCPUResponseDelay()
        {
            return Utility.GetAttribute<int>(m_Controller.GetConfigObject(), "PnIoCPUResponseDelay", s_DefaultPnIoCPUResponseDelay);
        }

        private int GetPnIoCPULoss()
        {
            // Unlike the response delay and the roundtrip delay, no fallback value is passed for
            // this attribute or for PnIoCPUSU.
            return Utility.GetAttribute<int>(m_Controller.GetConfigObject(), "PnIoCPULoss");
        }

        private int GetPnIoCPUSU()
        {
            return Utility.GetAttribute<int>(m_Controller.GetConfigObject(), "PnIoCPUSU");
        }

        private int GetPnIoMaxRoundtripDelay()
        {
            return Utility.GetAttribute<int>(m_Controller.GetConfigObject(), "PnIoMaxRoundtripDelay", s_DefaultValueOfPnIoMaxRoundtripDelay);
        }

        #endregion //methods

    }
}
