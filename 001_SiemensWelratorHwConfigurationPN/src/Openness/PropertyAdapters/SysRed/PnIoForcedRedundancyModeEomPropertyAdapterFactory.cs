/*
 * Exposes the forced redundancy setting of an interface submodule as a single enum-typed EOM
 * property named "RedundancyMode". The factory wraps the submodule in
 * PnIoForcedRedundancyLevelPropertyAdapter and translates between that adapter's
 * IOCommunicationMode value and the RedundancyLevel number. The getter maps four communication
 * modes to levels, while the setter accepts only NonRedundant and Redundant and writes the
 * matching mode without a command. The property is listed only while the inner adapter is enabled.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness.PropertyAdapters.SysRed;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Automation.Basics.GenericLog;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Openness.PropertyAdapters.SysRed
{
    /// <summary>
    /// Factory of property adapters for calculated/overwritten EOM properties that are only
    /// available if the PnIO-Device is forced to a certain redundancy mode (e.g. RedundancyMode)
    /// </summary>
    class PnIoForcedRedundancyModeEomPropertyAdapterFactory : BaseEomPropertyAdapterFactory
    {
        #region constructors

        /// <summary>
        /// Both arguments are required. The inner adapter is built once here and reused by every
        /// adapter this factory creates.
        /// </summary>
        public PnIoForcedRedundancyModeEomPropertyAdapterFactory(IConfigBase currentObject, IInterfaceSubmodule interfaceSubmodule)  
        {  
            m_CurrentObject = currentObject ?? throw new ArgumentNullException(nameof(currentObject));
            if (interfaceSubmodule == null)  
                throw new ArgumentNullException(nameof(interfaceSubmodule));  
            m_ForcedRedundancyLevelPropertyAdapter = new PnIoForcedRedundancyLevelPropertyAdapter(interfaceSubmodule);  
        }

        #endregion

        /// <summary>
        /// Returns an empty list while the inner adapter is disabled, so the property is not
        /// offered at all.
        /// </summary>
        public override IList<string> GetAllPropertyAdapterNames()
        {
            IList<string> ret = new List<string>();

            if (m_ForcedRedundancyLevelPropertyAdapter.Enable) ret.Add(s_RedundancyMode);

            return ret;
        }

        /// <summary>
        /// The requested name is not checked, so any name produces an adapter with that name. The
        /// adapter is typed uint with priority 999 and copies the inner adapter's read-only state
        /// at creation time. It goes through the shared-device access step when the base flag is
        /// set.
        /// </summary>
        public override IPropertyAdapter GetPropertyAdapter(string requestedAdapterName)
        {
            return CreateEnumPropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(uint), "Siemens.Engineering.HW.RedundancyMode", GetHandlerRedundancyMode, SetHandlerPnIoForcedRedundancyLevel,m_ForcedRedundancyLevelPropertyAdapter.ReadOnly,s_RedundancyModePriority,false,null);
        }

        /// <summary>
        /// Convert.ToInt32 can itself throw for values that are not numeric. Defined levels other
        /// than NonRedundant and Redundant, such as SystemRedundant, are rejected like undefined
        /// numbers, with the rejected number in the message.
        /// </summary>
        private void SetHandlerPnIoForcedRedundancyLevel(PropertyAdapterBase pa, object propertyValue)
        {
            if (propertyValue == null )
            {
                throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback",
                    "OPN_RedundancyModeCannotBeSet", "null");
            }

            var valueInt = Convert.ToInt32(propertyValue);
            if (Enum.IsDefined(typeof(RedundancyLevel), valueInt) == false)
            {
                throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback",
                    "OPN_RedundancyModeCannotBeSet", Convert.ToString(valueInt));
            }
            var redundancyLevel = (RedundancyLevel) valueInt;

            IOCommunicationMode ioCommunicationMode;
            switch (redundancyLevel)
            {
                case RedundancyLevel.NonRedundant: 
                    ioCommunicationMode = IOCommunicationMode.IODeviceS1;
                    break;
                case RedundancyLevel.Redundant: 
                    ioCommunicationMode = IOCommunicationMode.IODeviceS2;
                    break;
                default:
                    throw new ConfigOpennessUserException(
                        "PnFunctionsInterfaceSubmodulesFeedback",
                        "OPN_RedundancyModeCannotBeSet", Convert.ToString(valueInt));
            }

            m_ForcedRedundancyLevelPropertyAdapter.SetValueWithoutCommand((uint)ioCommunicationMode);
        }

        /// <summary>
        /// Reverse of the setter: for example, an inner value of IODeviceS2 reads back as
        /// Redundant, IODeviceLevelH2 as SystemRedundant and MixedMode as None. Any other number,
        /// or a value that is not a uint, reads as Undefined. The result is returned as uint to
        /// match the adapter's property type.
        /// </summary>
        private object GetHandlerRedundancyMode(PropertyAdapterBase pa)
        {
            RedundancyLevel redundancyLevel;
            var ioCommunicationMode = m_ForcedRedundancyLevelPropertyAdapter.PropertyValue;
            if (ioCommunicationMode is uint value)
            {
                switch (value)
                {
                    case (uint)IOCommunicationMode.IODeviceS1:
                        redundancyLevel = RedundancyLevel.NonRedundant;
                        break;
                    case (uint)IOCommunicationMode.IODeviceS2:
                        redundancyLevel = RedundancyLevel.Redundant;
                        break;
                    case (uint)IOCommunicationMode.IODeviceLevelH2:
                        redundancyLevel = RedundancyLevel.SystemRedundant;
                        break;
                    case (uint) IOCommunicationMode.MixedMode:
                        redundancyLevel = RedundancyLevel.None;
                        break;
                    default:
                        redundancyLevel = RedundancyLevel.Undefined;
                        break;
                }
            }
            else
            {
                redundancyLevel = RedundancyLevel.Undefined;
            }
            return (uint) redundancyLevel;
        }

        #region private fields

        private Basics.Basics.IConfigBase m_CurrentObject;

        /// <summary>
        /// Inner adapter on the interface submodule; all reads, writes, Enable and ReadOnly come
        /// from it.
        /// </summary>
        private readonly IPropertyAdapter m_ForcedRedundancyLevelPropertyAdapter;

        /// <summary>
        /// Single property name this factory offers.
        /// </summary>
        private const string s_RedundancyMode = "RedundancyMode";

        /// <summary>
        /// Priority passed to the priority wrapper for the RedundancyMode adapter.
        /// </summary>
        private const int s_RedundancyModePriority = 999;

        #endregion
    }

}
