/*
 * Contract with Init taking services, SubscribeOnAlarmDataTemplate switching subscriptions for a
 * list of property containers by a bool, and SetAllDevicesToDirty.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    public interface IRseDownloadCleanChecker
    {
        void Init(System.IServiceProvider serviceProvider);
        void SubscribeOnAlarmDataTemplate(List<IPropertyContainer> containerList, bool subscribe);
        void SetAllDevicesToDirty();
    }
}
