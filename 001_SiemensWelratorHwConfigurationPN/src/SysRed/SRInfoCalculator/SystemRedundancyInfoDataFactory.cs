/*
 * Calculates the system redundancy info of an IO device interface by choosing one of three
 * strategies and running it. Create returns empty values below system redundancy. Otherwise it
 * fills StrategySelectionParameters from the input collector, asks the strategy factory for the
 * chosen strategy and passes that strategy a new IoDeviceInterface. StrategySelectionParameters is
 * replaced on every Create call and stays readable afterwards.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator
{
    using System;
    using System.Linq;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.Abstraction;

    /// <summary>
    /// Structure holding strategies to calculate the system redundancy info. Responsible for the selection of the proper strategy and invocation of calculation.
    /// </summary>

    internal class SystemRedundancyInfoDataFactory
    {
        #region members
        private readonly ISysRedInfoInputParameterCollector m_SysRedInfoInputCollector;
        private readonly ISysRedInfoStrategyFactory m_SysRedInfoStrategyFactory;
        #endregion members


        #region properties
        public SysRedInfoStrategySelectionParameters StrategySelectionParameters { get; set; }
        #endregion //properties

        #region methods
        internal SystemRedundancyInfoDataFactory(ISysRedInfoInputParameterCollector inputCollector, ISysRedInfoStrategyFactory strategyFactory)
        {
            m_SysRedInfoInputCollector = inputCollector ?? throw new ArgumentNullException("inputCollector");
            m_SysRedInfoStrategyFactory = strategyFactory ?? throw new ArgumentNullException(nameof(strategyFactory));
        }


        public SRInfoDataValues Create(ICoreObject interfaceSubmodule, RedundancyLevel currentRedundancyLevel, int? stationNumber = null)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            // Levels below system redundancy get default values without any call to the collector
            // or the strategy.
            if (currentRedundancyLevel < RedundancyLevel.s_SystemRedundancy)
            {
                return new SRInfoDataValues();
            }

            InitializeStrategySelectionParameters(interfaceSubmodule, currentRedundancyLevel);

            // Without extended support the result is always Legacy. With extended support it is
            // MrpRing for a valid redundant MRP ring and NotInRing otherwise.
            var selectedStrategy = SupportedCalculationStrategies.NotInRing;
            if (!StrategySelectionParameters.IsExtendedMtotCalculationSupported)
            {
                selectedStrategy = SupportedCalculationStrategies.Legacy;
            }
            else if (StrategySelectionParameters.IsValidRedundantMrpRingConfiguration)
            {
                selectedStrategy = SupportedCalculationStrategies.MrpRing;
            }

            var strategy = m_SysRedInfoStrategyFactory.CreateStrategy(selectedStrategy);

            // The station number is passed on to the connector's frame data lookup.
            return strategy.Calculate(new CalculationStrategies.IoDeviceInterface(interfaceSubmodule, stationNumber));
        }

        private void InitializeStrategySelectionParameters(ICoreObject interfaceSubmodule, RedundancyLevel currentRedundancyLevel)
        {
            // This must be assigned before CheckRedundantMrpConfiguration runs, because that
            // method reads the device interface and the level from this object.
            StrategySelectionParameters = new SysRedInfoStrategySelectionParameters(interfaceSubmodule, currentRedundancyLevel);
            StrategySelectionParameters.IsExtendedMtotCalculationSupported = m_SysRedInfoInputCollector.IsCpuSupportsExtendedMtotCalculation(StrategySelectionParameters.DeviceInterface);
            StrategySelectionParameters.IsValidRedundantMrpRingConfiguration = CheckRedundantMrpConfiguration();
        }


        private bool CheckRedundantMrpConfiguration()
        {
            // Media redundancy never counts as a redundant MRP ring configuration.
            if (StrategySelectionParameters.CurrentRedundancyLevel == RedundancyLevel.s_MediaRedundancy)
            {
                return false;
            }

            var assignedInterfacesOfDeviceInterface = m_SysRedInfoInputCollector.GetAssignedInterfaces(StrategySelectionParameters.DeviceInterface);
            // A valid ring needs exactly two controller interfaces, both with MRP role Client,
            // whose first MRP domains have the same id. For example, two clients in one domain
            // give true, while a manager role or two different domains give false.
            if (assignedInterfacesOfDeviceInterface.Count != 2)
            {
                return false;
            }

            var controllerMrpRoles = m_SysRedInfoInputCollector.GetAllControllerMrpRoles(assignedInterfacesOfDeviceInterface);
            if (controllerMrpRoles.Count != 2 || !controllerMrpRoles.All(r => r == PnMrpRole.Client))
            {
                return false;
            }

            // The domain ids are compared by position, which lines up because both lists follow
            // the order of the assigned interfaces.
            var controllerMrpDomainIds = m_SysRedInfoInputCollector.GetAllControllerMrpDomainIds(assignedInterfacesOfDeviceInterface);

            return controllerMrpDomainIds.Count == 2 && controllerMrpDomainIds[0] == controllerMrpDomainIds[1];
        }
        #endregion //methods
    }
}
