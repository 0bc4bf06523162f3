/*
 * Creates a monitor service for a given controller target object.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
    public interface IVatMonitorServiceFactory
    {
        IVatMonitorService Create(ICoreObject controllerTarget);
    }
}
