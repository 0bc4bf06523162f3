/*
 * Bundles the data for a switched S1 consistency check on the decentral interface submodule taken
 * from the check's method data. The redundancy level is computed eagerly in the constructor. The
 * central controller interface and its PnioRedConfigSupported bitmask are resolved lazily, on
 * first read.
 */
using Siemens.Welrator.HwConfiguration.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics;
using System;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SwitchedS1.Roles
{
    public class SwitchedS1ConsistencyRole : ISwitchedS1ConsistencyRoleExtended, ISwitchedS1ConsistencyRole
    {
        private Lazy<IConfigObject> m_CentralInterfaceSubmodule;
        private Lazy<int> m_SupportedConfigs;
        public ICheckConsistencyMethodData MethodData { get; }
        public IConfigBase DecentralInterfaceSubmodule { get; }
        public IConfigObject CentralInterfaceSubmodule => m_CentralInterfaceSubmodule.Value;

        public int SupportedConfigs => m_SupportedConfigs.Value;

        public RedundancyLevel RedundancyLevel { get; }

        public SwitchedS1ConsistencyRole(ICheckConsistencyMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException(nameof(methodData));
            }

            MethodData = methodData;
            DecentralInterfaceSubmodule = MethodData.ConfigObject;
            // When the device interface has several controller interfaces, only the first is used.
            m_CentralInterfaceSubmodule = new Lazy<IConfigObject>(() => NavigationUtilities.GetControllerInterfacesOfDeviceInterface((IConfigObject)DecentralInterfaceSubmodule).FirstOrDefault());
            // A missing attribute yields 0, which has no supported configuration bits set.
            m_SupportedConfigs = new Lazy<int>(() => CentralInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnioRedConfigSupported", new AttributeAccessCode(), 0));
            this.RedundancyLevel = RedundancyLevelHelper.GetRedundancyLevel(DecentralInterfaceSubmodule.CoreObject, DecentralInterfaceSubmodule.HwcnBasicsFacade);
        }
    }
}
