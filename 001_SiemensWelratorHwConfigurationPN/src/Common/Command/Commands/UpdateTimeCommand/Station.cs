/*
 * Wraps one IO connector and the station it belongs to, so the optimizer can read and change the
 * update time and its mode. Both of these values go through property adapters supplied by the
 * factory. Name, station number, IE/PB link flag, slave presence and CIR support are read from the
 * connector or its station object. Finding the greatest selected PIP is left to the injected
 * strategy, and that strategy is the only difference between a plain station and its IE/PB link
 * view.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand
{
    internal class Station : IStation
    {
        private readonly ICoreObject m_Connector;
        /// <summary>
        /// The station object is the connector's logical container, resolved once in the
        /// constructor.
        /// </summary>
        private readonly ICoreObject m_Station;
        private readonly IPropertyAdapter m_UpdateTimeModePropertyAdapter;
        private readonly IPropertyAdapter m_UpdateTimePropertyAdapter;
        private readonly IGreatestSelectedPipFinderStrategy m_Strategy;

        public float UpdateTime
        {
            // The adapter's value is unboxed as float, so it must hold a boxed float.
            get => (float)m_UpdateTimePropertyAdapter.PropertyValue;
            set => SetUpdateTime(value);
        }

        public AttributeValues.PnUpdateTimeMode UpdateTimeMode
        {
            // The value is unboxed as a byte and then converted to the mode enum.
            get => (AttributeValues.PnUpdateTimeMode)(byte)m_UpdateTimeModePropertyAdapter.PropertyValue;
            set => SetUpdateTimeMode(value);
        }

        public int Number
        {
            get
            {
                // Reads the "PnStationNumber" attribute of the connector; -1 is the fallback value
                // passed to the lookup.
                CoreAttributeAccess.GetAttributeFast<int>(m_Connector, "PnStationNumber", typeof(IPersistentExpandoData), out int number, -1, false);
                return number;
            }
        }

        public string Name => AttributeUtilities.GetName(m_Station);

        public bool IsIepbLink => Subtype.Get(m_Station).IePbLink;

        /// <summary>
        /// Evaluated on first access and cached for the life of this Station, so later
        /// configuration changes are not seen.
        /// </summary>
        private readonly Lazy<bool> m_IsCirSupported;
        public bool IsCirSupported => m_IsCirSupported.Value;

        public Station(ICoreObject connector,
                       IPropertyAdapter updateTimeModePropertyAdapter,
                       IPropertyAdapter updateTimePropertyAdapter,
                       IGreatestSelectedPipFinderStrategy strategy)
        {
            m_Connector = connector ?? throw new ArgumentNullException(nameof(connector));
            m_Station = connector.GetLinkedObject(BaseDeviceItemData.LogicalContainer);
            m_UpdateTimeModePropertyAdapter = updateTimeModePropertyAdapter ?? throw new ArgumentNullException(nameof(updateTimeModePropertyAdapter));
            m_UpdateTimePropertyAdapter = updateTimePropertyAdapter ?? throw new ArgumentNullException(nameof(updateTimePropertyAdapter));
            m_Strategy = strategy ?? throw new ArgumentNullException(nameof(strategy));
            m_IsCirSupported = new Lazy<bool>(CheckCirSupport);
        }

        public int FindGreatestSelectedPip()
        {
            // StationFactory chooses the strategy: a general one for ordinary stations and an
            // IE/PB link one for the link view.
            return m_Strategy.FindGreatestPip(m_Station);
        }

        public bool HasAnyAssignedSlave()
        {
            // True only when the DP slave head module list is present and non-empty.
            var dpSlaves = AcfPnIODeviceIePbLink.GetDpSlaveHeadmodules(m_Connector, m_Connector.LoadHwcnBasicsFacadeDlc());
            return dpSlaves != null && dpSlaves.Count > 0;
        }

        private void SetUpdateTime(float updateTime)
        {
            m_UpdateTimePropertyAdapter.PropertyValue = updateTime;
        }

        private void SetUpdateTimeMode(AttributeValues.PnUpdateTimeMode mode)
        {
            m_UpdateTimeModePropertyAdapter.PropertyValue = mode;
        }

        private bool CheckCirSupport()
        {
            // Looks for the first device item of the station that is a head module.
            var coHeadModule = m_Station.GetLinkedObjects(HWObjectData.DeviceItems)?
                .Cast<ICoreObject>().FirstOrDefault(d => d.IsHeadmodule());
            var isSupported = coHeadModule.GetConfigObject()?.AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", new AttributeAccessCode(), false);

            // A missing configuration object or attribute gives null, which counts as not
            // supported; false is also the default passed to the attribute lookup.
            return isSupported.HasValue && isSupported.Value == true;
        }
    }
}
