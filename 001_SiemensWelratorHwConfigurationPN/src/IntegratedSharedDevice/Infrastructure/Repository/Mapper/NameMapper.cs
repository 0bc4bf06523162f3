/*
 * Builds a name role from the name AttributeUtilities reads off a device item. A null item throws
 * ArgumentNullException before any read.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper
{
    using System;

    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;
    using Siemens.Automation.ObjectFrame;

    internal sealed class NameMapper
    {
        internal INameRole Apply(ICoreObject deviceItem)
        {
            if (null == deviceItem) throw new ArgumentNullException("deviceItem");
            return new NameRole(AttributeUtilities.GetName(deviceItem));
        }
    }
}
