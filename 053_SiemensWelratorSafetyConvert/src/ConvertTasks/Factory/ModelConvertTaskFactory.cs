/*
 * Supplies the conversion tasks for the model upgrade phase when converting from V13SPx.
 * InitTaskCreators registers GetModelUpgradeV13Tasks under that phase and version key through the
 * base class. The iterator then yields a fixed sequence of domain-specific tasks. One of them
 * receives the base class's SplClientModelUpgrade instance.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade;
using Siemens.Welrator.Safety.Convert.ConvertTasks.MainConvert;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks;
using Siemens.Welrator.Safety.Convert.Interfaces;
using FBlockInfoConvertTask = Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks.FBlockInfoConvertTask;
using FailsafeInfoConvertExpandoTasks = Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks.FailsafeInfoConvertExpandoTasks;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.Factory
{
    internal class ModelConvertTaskFactory : BaseModelConvertTaskFactory
    {
        public ModelConvertTaskFactory(ICoreContext coreContext, ISplClientModelUpgrade splClientModelUpgrade)
            : base(coreContext, splClientModelUpgrade)
        {
        }

        /// <summary>
        /// Only one creator is registered here: the ModelUpgrade phase paired with V13SPx.
        /// </summary>
        protected override void InitTaskCreators()
        {
            AddTaskCreator(ConvertPhase.ModelUpgrade, ConvertFromVersion.V13SPx, GetModelUpgradeV13Tasks);
        }

        /// <summary>
        /// Nothing is constructed until the sequence is enumerated, and each new enumeration
        /// creates fresh task instances in exactly this order.
        /// </summary>
        private IEnumerable<IConvertTask> GetModelUpgradeV13Tasks()
        {
            yield return new FBlockInfoCreationTask();                
            yield return new FailsafePlusBlockInfoConvertTask();
            yield return new CodedProtectionInformationConvertTask();
            yield return new RepairPlainCodedLink();
            yield return new RuntimegroupConvertTask();
            yield return new FBlockPrintDataConvertTask();
            yield return new FParameterPrintDataConvertTask();
            yield return new ModuleConvertTask();
            yield return new FailsafeChannelConvertTask();
            yield return new CompilationInfoConvertTask();
            // This name and FailsafeInfoConvertExpandoTasks resolve through the using aliases to
            // the DomainSpecificTasks types.
            yield return new FBlockInfoConvertTask();
            yield return new FailsafeInfoConvertTask();
            yield return new FailsafeProgramSettingsConvertTask();
            // This is the only task in the list that is handed the model-upgrade service held by
            // the base factory.
            yield return new FailsafeInfoConvertExpandoTasks(SplClientModelUpgrade);
            yield return new FailsafeVersionConvertTask();
            yield return new SafetySystemVersionConvertTask();
            yield return new UpdatePlainToCodedRelationsTask();
            yield return new BlockExpandoDataCopyToBlockDataTask(null);
        }
    }
}
