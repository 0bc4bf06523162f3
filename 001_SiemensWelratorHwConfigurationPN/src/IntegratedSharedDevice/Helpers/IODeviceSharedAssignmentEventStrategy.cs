/*
 * Exposes an IAdapterFlyweight through the ISharedDeviceEventStrategy interface by forwarding to
 * it. The possible values and the facade are read straight from the flyweight, and Invalidate is
 * passed through to it. The strategy reports itself as enabled at all times and keeps no state
 * beyond the wrapped flyweight.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Flyweight;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Dto;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers
{
    internal class IODeviceSharedAssignmentEventStrategy : ISharedDeviceEventStrategy
    {
        private readonly IAdapterFlyweight m_AdapterFlyweight;

        public IODeviceSharedAssignmentEventStrategy(IAdapterFlyweight adapterFlyweight)
        {
            // Rejecting null here lets every member dereference the flyweight without checking it.
            m_AdapterFlyweight = adapterFlyweight ?? throw new ArgumentNullException(nameof(adapterFlyweight));
        }
        /// <summary>
        /// Constant true, so this strategy never disables the property it serves.
        /// </summary>
        public bool IsEnabled => true;

        public List<NamedValue> PossibleValues => m_AdapterFlyweight.PossibleValues;

        public IHwcnBasicsFacade Facade => m_AdapterFlyweight.Facade;
        public void Invalidate()
        {
            m_AdapterFlyweight.Invalidate();
        }
    }
}
