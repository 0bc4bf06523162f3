using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Modules.ScreenModules;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.Extensability;
using Siemens.Welrator.Hmi.Utah.Project;
using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// Repair step for tags with IsStructure=1: corrupt structure instance tags are repaired and
    /// the screen module types of their structures are refreshed.
    /// </summary>
    public class RepairHmiStructureInstanceTags : IProjectRepairService
    {
        /// <summary>
        /// Standard constructor
        /// </summary>
        public RepairHmiStructureInstanceTags()
        {
        }

        /// <summary>
        /// Implementation of the IProjectRepairService interface
        /// </summary>
        /// <param name="context"></param>
        /// <param name="wasConverted"></param>
        public void Repair(IContext context, bool wasConverted, IList conversionInfo, IList openInfo)
        {
            // Runs only for the engineering target.
            if (context.ProjectTarget != ProjectTargets.Engineering)
                return;
            IManagerHost managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
            if (managerHost == null)
                return;
            IHmiObjectManagerCollections hmiTagManagerCollections = managerHost[TypeResolver.Tag] as IHmiObjectManagerCollections;
            if (hmiTagManagerCollections == null)
                return;

            // Used as a set of type handles; the bool? values are never read, so duplicates
            // collapse to one update.
            Dictionary<HmiObjectHandle, bool?> screenModuleTypeHandles = new Dictionary<HmiObjectHandle, bool?>();

            // Query all structure instance tags
            MemberSelector selector = new MemberSelector(new StringFilter("IsStructure=1"),
                                                         new ExcludeFilter(true, true, true),
                                                         String.Empty);
            IList structureInstanceTags = DAHelper.LoadObjects(hmiTagManagerCollections as IHmiObjectManagerDataAccess, selector, true);

            // Total steps equal the loaded tag count, so each loop pass advances the bar by
            // exactly one, corrupt or not.
            ProgressBarHelper progressBarHelper = new ProgressBarHelper(context, structureInstanceTags.Count);

            foreach (IHmiObject child in structureInstanceTags)
            {
                progressBarHelper.IncrementProgress();
                HmiTag structureInstanceTag = child as HmiTag;
                if (structureInstanceTag != null && structureInstanceTag.IsStructureInstanceTagCorrupt())
                {
                    structureInstanceTag.RepairStructureInstanceTag();

                    // Collect handles of all screen module types referring to the structure associated with the structure instance tag
                    HmiStructure structure = structureInstanceTag.DataType.GetHmiBaseObject(context) as HmiStructure;
                    if (structure != null)
                    {
                        foreach (HmiObjectHandle handle in structure.GetReferredScreenModuleTypes())
                        {
                            screenModuleTypeHandles[handle] = null;
                        }
                    }
                }
            }

            // Update instances of screen module types referring to a structure associated with some structure instance tag
            foreach (HmiObjectHandle typeHandle in screenModuleTypeHandles.Keys)
            {
                IHmiScreenModuleType type = typeHandle.GetHmiBaseObject(context) as IHmiScreenModuleType;
                if (type != null)
                {
                    type.UpdateInstances();
                }
            }
        }

        public void Chain(IContext context, IList actTypes)
        {
        }
    }

    /// <summary>
    /// Helps incrementing progress bar and updating progress bar.
    /// </summary>
    internal class ProgressBarHelper
    {
        private readonly int allSteps;
        private readonly SimpleProgressBar progressBar;
        private readonly string progressBarFormatString;
        private int actualStep;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressBarHelper"/> class.
        /// </summary>
        /// <param name="context">Is used to get access to services and formatstring.</param>
        internal ProgressBarHelper(IContext context, int allSteps)
        {
            // necessary to get right string and progress bar
            IContextStorage progressBarStorage = context.GetContextStorage("ProgressBarFormatString");
            // An empty or null format string leaves progressBar null, so IncrementProgress becomes
            // a no-op and no start event is raised.
            progressBarFormatString = (string)progressBarStorage.Data;
            if (!string.IsNullOrEmpty(progressBarFormatString))
            {
                // access to all steps necessary for updating progreebar
                this.allSteps = allSteps;

                // add new step_text to progressbar
                IEventManager eventmanager = ((IEventManager)context.GetService(typeof(IEventManager)));
                ProgressBarStatusEventArgs pbstatusEvent = new ProgressBarStatusEventArgs(ProgressBarStatus.StartProgress, "");
                pbstatusEvent.ResourceID = "HMIProject.Open";
                pbstatusEvent.AllSteps = allSteps;
                // The start event must precede fetching the bar so the bar under this resource id
                // already knows AllSteps.
                eventmanager["ProgressBarStatus"].Targets.Invoke(this, pbstatusEvent);

                progressBar = UiSimplifier.GetProgressBar("HMIProject.Open", context);
            }
        }

        /// <summary>
        /// Increments progress bar value and updates progress bar display.
        /// </summary>
        internal void IncrementProgress()
        {
            if (progressBar != null)
            {
                // actualStep is incremented before formatting, so the text shows 1 of N on the
                // first call; with N of 40 the last call shows 40 of 40.
                progressBar.Update(++actualStep, string.Format(progressBarFormatString, actualStep, allSteps));
            }
        }
    }
}
