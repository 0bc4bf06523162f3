/*
 * Repairs corrupt HMI structures when a project is opened for the engineering target, then
 * refreshes the screen module types that refer to them. Repair loads the structures through the
 * structure manager and repairs each corrupt one together with its depending tags. It collects the
 * handles of the screen module types those structures refer to, and only after all repairs calls
 * UpdateInstances once per collected type. Chain does nothing.
 */
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Modules.ScreenModules;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.TypeConverters;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Common.Extensability;
using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    public class RepairHmiStructure : IProjectRepairService
    {
        /// <summary>
        /// Standard constructor
        /// </summary>
        public RepairHmiStructure()
        {
        }

        /// <summary>
        /// Implementation of the IProjectRepairService interface
        /// </summary>
        /// <param name="context"></param>
        /// <param name="wasConverted"></param>
        public void Repair(IContext context, bool wasConverted, IList conversionInfo, IList openInfo)
        {
            // Repair only runs for the engineering target; for any other target it returns without
            // loading anything.
            if (context.ProjectTarget != ProjectTargets.Engineering)
                return;
            // Each missing service or manager ends the repair silently, so no structure is touched
            // unless the structure manager can be reached as a collection of object managers.
            IManagerHost managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
            if (managerHost == null)
                return;
            IHmiObjectManagerCollections hmiStructureManagerCollections = managerHost[TypeResolver.Structure] as IHmiObjectManagerCollections;
            if (hmiStructureManagerCollections == null)
                return;

            // Used as a set of handles: the values stay null, and keying by handle means a screen
            // module type referred to by several repaired structures is updated only once.
            Dictionary<HmiObjectHandle, bool?> screenModuleTypeHandles = new Dictionary<HmiObjectHandle, bool?>();

            MemberSelector selector = new MemberSelector(new ExcludeFilter(true, true, true));

            foreach (object o in DAHelper.LoadObjects(hmiStructureManagerCollections as IHmiObjectManagerDataAccess, selector, true))
            {
                HmiStructure hmiStructure = o as HmiStructure;
                // Loaded objects that are not HmiStructure are skipped, and intact structures and
                // their tags are left unchanged.
                if (hmiStructure != null && hmiStructure.IsStructureCorrupt())
                {
                    hmiStructure.RepairStructureAndDependingTags();

                    // Invalidate instances of referred screen module types in order to update HmiRenderInformation
                    foreach (HmiObjectHandle handle in hmiStructure.GetReferredScreenModuleTypes())
                    {
                        // Indexer assignment rather than Add, so a handle already collected from
                        // another structure does not throw.
                        screenModuleTypeHandles[handle] = null;
                    }
                }
            }

            // Update instances of invalidated screen module types
            foreach (HmiObjectHandle typeHandle in screenModuleTypeHandles.Keys)
            {
                // Handles that no longer resolve to a screen module type are skipped.
                IHmiScreenModuleType type = typeHandle.GetHmiBaseObject(context) as IHmiScreenModuleType;
                if (type != null)
                {
                    // Runs after the repair loop, so each type's instances are rebuilt from
                    // structures that are already repaired.
                    type.UpdateInstances();
                }
            }
        }

        /// <summary>
        /// Does nothing; this repair has no chained follow-up step.
        /// </summary>
        public void Chain(IContext context, IList actTypes)
        {
        }
    }
}
