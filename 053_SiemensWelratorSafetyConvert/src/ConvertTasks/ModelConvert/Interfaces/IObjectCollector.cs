using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    internal interface IObjectCollector
    {
        /// <summary>
        /// Returns the core objects of the given core type that the upgrade must process.
        /// </summary>
        IEnumerable<ICoreObject> GetObjectsToUpgrade(Type coreType);

        /// <summary>
        /// Returns the core objects of the given core type below the CPU (its device target) that the upgrade must process.
        /// </summary>
        IEnumerable<ICoreObject> GetObjectsToUpgrade(Siemens.Welrator.Safety.Interface.FOM.IUnspecificCpu cpu, Type coreType);

        /// <summary>
        /// Finds the new object that takes over what the old source object relocates: the old target the resolver reaches
        /// from the source (it must be of the old target type), mapped by the upgrade onto the new model; or, where the
        /// resolver resolves on the new model, the target it reaches from the source's new object. False where there is none.
        /// </summary>
        bool TryGetNewTargetObject(Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade.ISplClientModelUpgrade splClientModelUpgrade,
            ICoreObject sourceObject, Type oldTargetCoreType, ISourceToTargetResolver sourceToTargetResolver, out ICoreObject newTargetObject);

        /// <summary>
        /// The old source objects of the type below the CPU, each with the new target object found for it (sources without
        /// one are left out).
        /// </summary>
        IEnumerable<Tuple<ICoreObject, ICoreObject>> GetSourceAndTargetObjects(
            Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade.ISplClientModelUpgrade splClientModelUpgrade,
            Siemens.Welrator.Safety.Interface.FOM.IUnspecificCpu cpu, Type oldSourceType, Type oldTargetType,
            ISourceToTargetResolver sourceToTargetResolver);
    }
}
