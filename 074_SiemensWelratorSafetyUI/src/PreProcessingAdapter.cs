/*
 * Specializes the shared pre/post processing adapter for the runtime group's pre-processor block.
 * It supplies the property name, the command id and the command argument key used when the
 * selection changes, and reads the current block from FRuntimegroup.MainBlocks.PreProcessor. Its
 * two hooks attach and detach the pre-processor attribute and name events on the change provider,
 * so attribute changes reach OnRtgBlockChanged and name changes reach OnPropertyChanged.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Model;
using FOM = Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
    internal class PreProcessingAdapter : PrePostProcessingAdapterBase
    {
        public override string PropertyName
        {
            get { return "PreProcessingAdapter"; }
        }

        protected override string ChangeBlockCommandId
        {
            get { return "S7FP.ChangePreProcessingBlock"; }
        }

        protected override FOM.ICodeBlockBase Block
        {
            get { return FRuntimegroup.MainBlocks.PreProcessor; }
        }

        protected override string BlockCommandArgumentId
        {
            get { return "PreProcessingBlock"; }
        }

        public PreProcessingAdapter(IRuntimegroupInfo rtgInfo, ISafetyView safetyView) : base(rtgInfo, safetyView)
        {
        }

        protected override void OnInitProcessingBlockRelevantDataChangeProvider(IProcessingBlockRelevantDataChangeProvider processingBlockRelevantDataChangeProvider)
        {
            processingBlockRelevantDataChangeProvider.OnPreProcessorBlockAttributeChanged += OnRtgBlockChanged;
            processingBlockRelevantDataChangeProvider.OnPreProcessorBlockNameChanged += OnPropertyChanged;
        }

        protected override void OnDisposeProcessingBlockRelevantDataChangeProvider(IProcessingBlockRelevantDataChangeProvider processingBlockRelevantDataChangeProvider)
        {
            // Removal mirrors the init hook event for event, so every handler attached there is
            // detached again on dispose.
            processingBlockRelevantDataChangeProvider.OnPreProcessorBlockAttributeChanged -= OnRtgBlockChanged;
            processingBlockRelevantDataChangeProvider.OnPreProcessorBlockNameChanged -= OnPropertyChanged;
        }
    }
}
