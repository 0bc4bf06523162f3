/*
 * Wraps an interface submodule's core object and gathers the IO connectors of that interface and,
 * when one exists, of its redundant partner interface. The connector list is rebuilt on every
 * IOConnectors access instead of being cached.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.RedundancyLevelDetection;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters
{
    internal class PropertyAdapterRole : IPropertyAdapterRole
    {
        public PropertyAdapterRole(ICoreObject interfaceSubmoduleCoreObject)
        {
            // A null core object fails at construction instead of during later navigation.
            CoreObject = interfaceSubmoduleCoreObject ?? throw new ArgumentNullException("interfaceSubmoduleCoreObject");
        }

        public ICoreObject CoreObject { get; }

        public IConfigObject ConfigObject => CoreObject.GetConfigObject();

        public IList<IConfigObject> IOConnectors => GetIoConnectors();

        private IList<IConfigObject> GetIoConnectors()
        {
            // Partner connectors are appended to the list returned for this interface, so callers
            // get one combined list with the interface's own connectors first.
            var ioConnectors = ConfigObject.GetIOConnectors();
            var navigationHelper = new NavigationHelper();
            var redundantPartnerInterface = navigationHelper.GetRedundantPartnerInterface(CoreObject);
            if (redundantPartnerInterface != null)
            {
                foreach (var redPartnerIoConnector in redundantPartnerInterface.GetConfigObject().GetIOConnectors())
                {
                    ioConnectors.Add(redPartnerIoConnector);
                }
            }

            return ioConnectors;
        }
    }
}
