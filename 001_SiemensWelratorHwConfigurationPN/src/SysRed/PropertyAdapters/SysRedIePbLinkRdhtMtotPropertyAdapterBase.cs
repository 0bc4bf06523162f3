/*
 * Shared base for the IePbLink hold-time and takeover-time adapters. The constructor resolves the
 * interface's system-redundancy ACF and, when it exists, subscribes HandleInputChanged to the
 * InputChangedDPSlavePAEvent of its calculator's input observer. Each read of PropertyValue
 * recalculates the SR info for the stored station number. It then reads the named integer
 * attribute from the interface and returns it as text.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy;
using System;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters
{
    internal class SysRedIePbLinkRdhtMtotPropertyAdapterBase : SysRedRdhtMtotPropertyAdapterBase
    {
        /// <summary>
        /// Fallback when the attribute is missing; because it is not positive, a missing attribute
        /// reads as not applicable.
        /// </summary>
        private const int s_SysRedRdhtMtotDefaultValue = 0;
        private readonly ICoreObject m_InterfaceSubmodule;
        private readonly IDecentralInterfaceSystemRedundancy m_decentralAcf;
        private readonly int? m_StationNumber;

        public SysRedIePbLinkRdhtMtotPropertyAdapterBase(ICoreObject interfaceSubmodule, string attributeName, int? stationNumber)
            : base(interfaceSubmodule, attributeName)
        {
            // This null check runs only after the base constructor has already received the
            // argument.
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException("interfaceSubmodule");

            if (string.IsNullOrWhiteSpace(attributeName))
            {
                throw new ArgumentNullException("attributeName");
            }

            PropertyName = attributeName;
            m_StationNumber = stationNumber;
            m_decentralAcf = GetDecentralInterfaceSystemRedundancy();
            if (m_decentralAcf != null)
            {
                (m_decentralAcf.SysRedInfoCalculator.InputObserver as ICalculationInputObserverIePbLink).InputChangedDPSlavePAEvent += HandleInputChanged;
            }
        }

        public override object PropertyValue
        {
            get
            {
                // Starts as the not-applicable text, which is returned unchanged when there is no
                // ACF or the stored value is zero or negative.
                var result = PNFunctions.SysRed_NotApplicable;
                if (m_decentralAcf == null)
                {
                    return result;
                }

                // Recalculates before reading, so the attribute reflects the current redundancy
                // level and the station number captured at construction.
                CalculateIePbLinkSysRedValuesIfPossible();

                var value = Common.Utility.GetAttribute<int>(m_InterfaceSubmodule.GetConfigObject(), PropertyName, s_SysRedRdhtMtotDefaultValue);
                if (value > 0)
                {
                    // The invariant culture keeps the digits free of locale formatting, which the
                    // Mtot subclass relies on when it parses the text back.
                    result = value.ToString(CultureInfo.InvariantCulture);
                }

                return result;
            }
        }

        private void CalculateIePbLinkSysRedValuesIfPossible()
        {
            var redundancyLevel = m_decentralAcf.RedundancyLevel();
            m_decentralAcf.SysRedInfoCalculator.CalculateSRInfo(redundancyLevel, m_StationNumber);
        }
    }
}
