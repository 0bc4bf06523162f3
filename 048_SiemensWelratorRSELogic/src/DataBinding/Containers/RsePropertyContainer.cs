/*
 * Builds the PLC-level property set from a facade and a PLC core object, with no alarm template
 * involved. Settings adapters take only the container and the provider. The block name and number
 * adapters also receive the facade and the core object. Each adapter gets this container as its
 * parent and is added in the constructor. EnableRseAdapter and NetworkFaultsAsMaintenanceAdapter
 * appear both here and in MessageTypePropertyContainer.
 */
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.DataBinding.Adapters;
using System;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Containers
{
    public class RsePropertyContainer : PropertyContainerBase
    {
        internal RsePropertyContainer(IRSEIecplFacade rseIecplFacade, IRSECoreObject plcCoreObject, IServiceProvider serviceProvider)
        {
            // The settings object name needs the core object but not the facade.
            this.Add(new SettingsObjectNameAdapter(plcCoreObject, this, serviceProvider));
            this.Add(new EnableRseAdapter(this, serviceProvider));
            this.Add(new NetworkFaultsAsMaintenanceAdapter(this, serviceProvider));
            this.Add(new SendHmiMessageAdapter(this, serviceProvider));
            this.Add(new CreateDiagnosticStatusDBAdapter(this, serviceProvider));
            this.Add(new EvalDeviceDeactivatedAdapter(this, serviceProvider));
            this.Add(new SendAlarmDeviceDeactivatedAdapter(this, serviceProvider));
            // From here on the adapters come in Name/Number pairs, and each pair is built with the
            // same facade and core object.
            this.Add(new RseFBNameAdapter(rseIecplFacade, plcCoreObject, this, serviceProvider));
            this.Add(new RseFBNumberAdapter(rseIecplFacade, plcCoreObject, this, serviceProvider));
            this.Add(new RseDBNameAdapter(rseIecplFacade, plcCoreObject, this, serviceProvider));
            this.Add(new RseDBNumberAdapter(rseIecplFacade, plcCoreObject, this, serviceProvider));
            this.Add(new RseGlobalDBNameAdapter(rseIecplFacade, plcCoreObject, this, serviceProvider));
            this.Add(new RseGlobalDBNumberAdapter(rseIecplFacade, plcCoreObject, this, serviceProvider));
            this.Add(new RseFCNameAdapter(rseIecplFacade, plcCoreObject, this, serviceProvider));
            this.Add(new RseFCNumberAdapter(rseIecplFacade, plcCoreObject, this, serviceProvider));
            this.Add(new RseDiagnosticStatusDBNameAdapter(rseIecplFacade, plcCoreObject, this, serviceProvider));
            this.Add(new RseDiagnosticStatusDBNumberAdapter(rseIecplFacade, plcCoreObject, this, serviceProvider));
        }
    }
}
