/*
 * Writes CPU data, given as a name-to-value map, into the proxy CPU for the given hardware target.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Interfaces
{
    internal interface ICpuImportAttributeHandler
    {
        void ImportAttributes(IConfigObject proxyCpu,IHwTarget hardwareTarget, IDictionary<string,object> cpuData);
    }
}
