/*
 * Registers the same phase and version key as ModelConvertTaskFactory. It yields just two tasks: a
 * NullConvertTask and a task that replaces expando links. The base class supplies the link
 * updater.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.GlobalTasks;
using Siemens.Welrator.Safety.Convert.Interfaces;


namespace Siemens.Welrator.Safety.Convert.ConvertTasks.Factory
{
    internal class NullConvertTaskFactory : BaseModelConvertTaskFactory
    {
        public NullConvertTaskFactory(ICoreContext coreContext, ISplClientModelUpgrade splClientModelUpgrade)
            : base(coreContext, splClientModelUpgrade)
        {
        }

        protected override void InitTaskCreators()
        {
            AddTaskCreator(ConvertPhase.ModelUpgrade, ConvertFromVersion.V13SPx, GetModelUpgradeV13Tasks);
        }

        private IEnumerable<IConvertTask> GetModelUpgradeV13Tasks()
        {
            yield return new NullConvertTask();                
            // GetExpandoLinkUpdater is only called when enumeration reaches this point, after
            // NullConvertTask has been yielded.
            yield return new ReplaceExpandoLinksTask(GetExpandoLinkUpdater());
        }
    }

}
