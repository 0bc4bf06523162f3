/*
 * Builds a fixed list of four alarm-event property containers that share one instance data object,
 * one per event class: fault, maintenance demanded, maintenance required and info, in that order.
 * The constructor does all the work. Each container is obtained from InstanceFactory by its
 * interface type, initialised once with the instance data and a title resource id, and then
 * appended. The container turns that id into an alarm template key, so the id decides which
 * template adapters the container will expose.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.DataBinding.Containers;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Containers
{
    public class AlarmEventsDataPropertyCollection : List<IPropertyContainer>
    {
        #region constants

        /// <summary>
        /// These ids must equal the constants that AlarmEventsDataPropertyContainer switches on. An
        /// id it does not recognise gives a container that holds only the enable and network-fault
        /// adapters.
        /// </summary>
        private const String c_AlarmEventForFaultResourceId = "AlarmEventForFaultTitle";
        private const String c_AlarmEventForMaintenanceRequiredResourceId = "AlarmEventForMaintenanceRequiredTitle";
        private const String c_AlarmEventForMaintenanceDemandedResourceId = "AlarmEventForMaintenanceDemandedTitle";
        private const String c_AlarmEventForInfoResourceId = "AlarmEventForInfoTitle";

        #endregion

        #region constructors

        public AlarmEventsDataPropertyCollection(IRseInstanceData instanceData)
        {
            InitAlarmEventsData(instanceData);
        }

        #endregion

        #region private methods

        private void InitAlarmEventsData(IRseInstanceData instanceData)
        {
            IAlarmEventsDataPropertyContainer faultEvent = (IAlarmEventsDataPropertyContainer)InstanceFactory.CreateInstance(typeof(IAlarmEventsDataPropertyContainer));
            faultEvent.Init(instanceData, c_AlarmEventForFaultResourceId);
            Add(faultEvent);

            IAlarmEventsDataPropertyContainer demandedEvent = (IAlarmEventsDataPropertyContainer)InstanceFactory.CreateInstance(typeof(IAlarmEventsDataPropertyContainer));
            demandedEvent.Init(instanceData, c_AlarmEventForMaintenanceDemandedResourceId);
            Add(demandedEvent);

            IAlarmEventsDataPropertyContainer requiredEvent = (IAlarmEventsDataPropertyContainer)InstanceFactory.CreateInstance(typeof(IAlarmEventsDataPropertyContainer));
            requiredEvent.Init(instanceData, c_AlarmEventForMaintenanceRequiredResourceId);
            Add(requiredEvent);

            IAlarmEventsDataPropertyContainer infoEvent = (IAlarmEventsDataPropertyContainer)InstanceFactory.CreateInstance(typeof(IAlarmEventsDataPropertyContainer));
            infoEvent.Init(instanceData, c_AlarmEventForInfoResourceId);
            Add(infoEvent);
        }
        #endregion
    }
}
