/*
 * Equatable property container with a read-only IAlarmDataTemplate. Init binds it to an RSE
 * instance and a resource ID for the event class property name.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.ObjectModel;
using Siemens.Automation.Configuration;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

namespace Siemens.Welrator.Rse.Interfaces.Logic.DataBinding.Containers
{
    /// <summary>
    /// Represents all Alarm-Events in the CPU
    /// </summary>
    public interface IAlarmEventsDataPropertyContainer : IPropertyContainer, IEquatable<IAlarmEventsDataPropertyContainer>
    {
        IAlarmDataTemplate AlarmTemplate
        {
            get;
        }

        void Init(IRseInstanceData instanceData, string eventClassPropertyNameResourceId);
    }
}
