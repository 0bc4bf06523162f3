/*
 * Declares one query that collects module infos for a controller target. The caller supplies the
 * creator that turns each creation info into a module info object, so the collector decides which
 * modules to report and the caller decides how each info is built.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping
{
    internal interface IModuleInfoCollector
    {
        IEnumerable<IFailsafeModuledataInfo> GetModuleInfos(ICoreObject controllerTarget, Func<ModuleDataCreationInfo, IFailsafeModuledataInfo> moduleInfoCreator);
    }
}
