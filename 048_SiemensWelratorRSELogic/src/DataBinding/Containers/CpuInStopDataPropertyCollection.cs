/*
 * Builds a fixed list of four CPU-in-stop property containers that share one instance data object,
 * one per error source: channel, component, rack and subcomponent, in that order. The constructor
 * obtains each container from InstanceFactory by its interface type, calls its Init once with a
 * title resource id, and appends it. The container chooses its stop-setting adapter from that id,
 * so these strings must equal the ones it switches on.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.DataBinding.Containers;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Containers
{
    public class CpuInStopDataPropertyCollection : List<IPropertyContainer>
    {
        #region constants

        /// <summary>
        /// These must match the constants in CpuInStopDataPropertyContainer. An unrecognised id
        /// gives a container with no title or stop adapter, only the enable and network-fault
        /// adapters.
        /// </summary>
        private const String c_CpuInStopForChannelErrorResourceId = "CpuInStopForChannelErrorTitle";
        private const String c_CpuInStopForComponentErrorHandlerResourceId = "CpuInStopForComponentErrorHandlerTitle";
        private const String c_CpuInStopForSubComponentErrorHandlerResourceId = "CpuInStopForSubComponentErrorHandlerTitle";
        private const String c_CpuInStopForRackErrorHandlerResourceId = "CpuInStopForRackErrorHandlerTitle";

        #endregion

        #region constructors

        public CpuInStopDataPropertyCollection(IRseInstanceData instanceData)
        {
            InitCpuInStopData(instanceData);
        }

        #endregion

        #region private methods

        private void InitCpuInStopData(IRseInstanceData instanceData)
        {
            ICpuInStopDataPropertyContainer channelErrorContainer = (ICpuInStopDataPropertyContainer)InstanceFactory.CreateInstance(typeof(ICpuInStopDataPropertyContainer));
            channelErrorContainer.Init(instanceData, c_CpuInStopForChannelErrorResourceId);
            Add(channelErrorContainer);

            ICpuInStopDataPropertyContainer componentErrorHandlerContainer = (ICpuInStopDataPropertyContainer)InstanceFactory.CreateInstance(typeof(ICpuInStopDataPropertyContainer));
            componentErrorHandlerContainer.Init(instanceData, c_CpuInStopForComponentErrorHandlerResourceId);
            Add(componentErrorHandlerContainer);

            // Rack is added before subcomponent, so the list order differs from the order in which
            // the constants are declared.
            ICpuInStopDataPropertyContainer rackErrorHandlerContainer = (ICpuInStopDataPropertyContainer)InstanceFactory.CreateInstance(typeof(ICpuInStopDataPropertyContainer));
            rackErrorHandlerContainer.Init(instanceData, c_CpuInStopForRackErrorHandlerResourceId);
            Add(rackErrorHandlerContainer);

            ICpuInStopDataPropertyContainer subcomponentErrorHandlerContainer = (ICpuInStopDataPropertyContainer)InstanceFactory.CreateInstance(typeof(ICpuInStopDataPropertyContainer));
            subcomponentErrorHandlerContainer.Init(instanceData, c_CpuInStopForSubComponentErrorHandlerResourceId);
            Add(subcomponentErrorHandlerContainer);
        }
        #endregion
    }
}
