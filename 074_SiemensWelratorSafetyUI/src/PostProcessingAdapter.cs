/*
 * Specializes the shared pre/post processing adapter for the runtime group's post-processor block.
 * It supplies the property name, the command id and the command argument key used when the
 * selection changes, and reads the current block from FRuntimegroup.MainBlocks.PostProcessor. Its
 * two hooks attach and detach the post-processor attribute and name events on the change provider,
 * so attribute changes reach OnRtgBlockChanged and name changes reach OnPropertyChanged.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Model;
using FOM = Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
    internal class PostProcessingAdapter : PrePostProcessingAdapterBase
    {
        public override string PropertyName
        {
            get { return "PostProcessingAdapter"; }
        }

        protected override string ChangeBlockCommandId
        {
            get { return "S7FP.ChangePostProcessingBlock"; }
        }

        protected override string BlockCommandArgumentId
        {
            get { return "PostProcessingBlock"; }
        }

        protected override FOM.ICodeBlockBase Block
        {
            get { return FRuntimegroup.MainBlocks.PostProcessor; }
        }

        public PostProcessingAdapter(IRuntimegroupInfo rtgInfo, ISafetyView safetyView) : base(rtgInfo, safetyView)
        {
        }

        protected override void OnInitProcessingBlockRelevantDataChangeProvider(IProcessingBlockRelevantDataChangeProvider processingBlockRelevantDataChangeProvider)
        {
            processingBlockRelevantDataChangeProvider.OnPostProcessorBlockAttributeChanged += OnRtgBlockChanged;
            processingBlockRelevantDataChangeProvider.OnPostProcessorBlockNameChanged += OnPropertyChanged;
        }

        protected override void OnDisposeProcessingBlockRelevantDataChangeProvider(IProcessingBlockRelevantDataChangeProvider processingBlockRelevantDataChangeProvider)
        {
            // Removal mirrors the init hook event for event, so every handler attached there is
            // detached again on dispose.
            processingBlockRelevantDataChangeProvider.OnPostProcessorBlockAttributeChanged -= OnRtgBlockChanged;
            processingBlockRelevantDataChangeProvider.OnPostProcessorBlockNameChanged -= OnPropertyChanged;
        }
    }
}
