/*
 * Declares lookups in the target project: from a working context to its target root and that
 * root's culture manager, and from a target root to its IPI target instances and types as proxies,
 * core objects or instance TRefs.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.IPI.BL;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IPI.Target.BL;
using Siemens.Welrator.Lang.IPI.Target.Model;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IPI.File.BL
{
    /// <summary>
    /// The ipi target lookup utilities, as its users call it.
    /// </summary>
    public interface IIpiTargetLookupUtilities
    {
        IList<IIpiTargetInstanceProxy> GetIpiTargetInstanceProxies(ICoreObject targetRoot);
        ICoreObjectCollection GetIpiTargetInstanceTRefs(ICoreObject targetRoot);
        IList<ICoreObject> GetIpiTargetInstances(ICoreObject targetRoot);
        IList<IIpiTargetTypeProxy> GetIpiTargetTypeProxies(ICoreObject targetRoot);
        IList<ICoreObject> GetIpiTargetTypes(ICoreObject targetRoot);
        /// <summary>
        /// IpiTypeProxy calls the same-named method of IpiTargetLookupUtilities.Instance once per
        /// proxy and caches the root, and does the same for the culture manager.
        /// </summary>
        ICoreObject GetTargetRoot(IWorkingContext workingContext);
        ICultureManager GetTargetRootEnvironmentRootCultureManager(IWorkingContext workingContext);
    }
}
