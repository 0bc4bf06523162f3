/*
 * Logic around a base configuration container that adapts invalid idents from ident check results
 * and updates the sample event cycle time, returning a bool like the container's method of that
 * name.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic
{
    internal interface IBaseDeviceConfigurationLogic
    {
        IBaseConfigurationContainer Configuration { get; }
        void AdaptIdents(IList<IdentCheckResult> invalidIdents);
        bool UpdateSampleEventCycleTime();
    }
}
