using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AssignmentStrategy.Abstraction
{
    internal class RedundantPartnerInterface : IRedundantPartnerInterface
    {
        public RedundantPartnerInterface(ICoreObject interfaceSubmodule,IR1MrpNavigation navigation)
        {
            InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));
            Navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
        }

        /// <summary>
        /// Both properties are evaluated on every access. Partner builds a new object graph each
        /// time it is read.
        /// </summary>
        public bool IsLeadingRedundantPartner => GetIsLeadingRedundantPartner();

        public IR1IoDeviceInterface Partner => GetPartnerInterface();

        protected ICoreObject InterfaceSubmodule { get; }

        protected IR1MrpNavigation Navigation { get; }

        private bool GetIsLeadingRedundantPartner()
        {
            return Navigation.IsLeadingRedundantInterface(InterfaceSubmodule, out _);
        }

        private IR1IoDeviceInterface GetPartnerInterface()
        {
            // A missing pair submodule does not give a null Partner; building the partner with
            // null ends in an exception.
            var pi = Navigation.GetRedundantPairIfSubmoduleOfDeviceInterace(InterfaceSubmodule);
            // Not the "real" preparator we need here, we just want to generate a connector navigator that only will be used in the new R1IoDeviceInterface. That does not need the preparator as long as it
            // only will be used for device queries.
            var connectorNavigator = new ConnectorNavigator(new ConnectorAssigner(new AssignmentPreparator(pi, new List<ICoreObject>(), false)));
            // The partner gets its own navigation and attribute utility instead of sharing this
            // instance's Navigation.
            return new R1IoDeviceInterface(pi, new R1MrpNavigation(new R1MrpAttributeUtility()), connectorNavigator);
        }
    }
}
