/*
 * Shared logic for adapters that pick a standard function block as a runtime group's pre- or
 * post-processing block. Subclasses supply the current block, the command id and argument key, and
 * hooks to attach to and detach from the processing block change provider. This base class reads
 * and writes the property value, lists candidates and validates. A block is a candidate only if it
 * wraps as FOM.IStandardBlock with BlockType FB, and a chosen block is flagged as an error if its
 * interface has any input, output or in/out member, or a return member not typed "Void". Member
 * changes re-run that check and raise a property change.
 */
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using FOM = Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
    internal abstract class PrePostProcessingAdapterBase : BlockAdapterBase, IStandardValues
    {
        /// <summary>
        /// Watches the current block's member list; it is created in EventingInit only when a block
        /// is available, and stays null otherwise.
        /// </summary>
        private BlockMemberChecker m_BlockMemberChecker;
        private IProcessingBlockRelevantDataChangeProvider m_ProcessingBlockRelevantDataChangeProvider;

        protected abstract string ChangeBlockCommandId { get; }
        protected abstract FOM.ICodeBlockBase Block { get; }
        protected abstract string BlockCommandArgumentId { get; }
        protected abstract void OnInitProcessingBlockRelevantDataChangeProvider(IProcessingBlockRelevantDataChangeProvider processingBlockRelevantDataChangeProvider);
        protected abstract void OnDisposeProcessingBlockRelevantDataChangeProvider(IProcessingBlockRelevantDataChangeProvider processingBlockRelevantDataChangeProvider);

        private IProcessingBlockRelevantDataChangeProvider ProcessingBlockRelevantDataChangeProvider
        {
            get
            {
                // Fetched lazily and cached once the runtime group is valid, so EventingInit and
                // DisposingEvents normally act on the same provider; while the group is invalid,
                // it stays null and is retried on the next access.
                if (m_ProcessingBlockRelevantDataChangeProvider == null && FRuntimegroup.IsValid)
                {
                    var runtimegroupChangeConsumer = SafetyView.RuntimegroupChangeConsumer;
                    m_ProcessingBlockRelevantDataChangeProvider = runtimegroupChangeConsumer.GetProcessingBlockRelevantDataChangeProviderFor(FRuntimegroup);
                }
                return m_ProcessingBlockRelevantDataChangeProvider;
            }
        }

        protected override bool IncludeNoneNode
        {
            // True lets the base class offer a none entry, so these blocks can be left unassigned.
            get { return true; }
        }

        protected override ICoreObject BlockCore
        {
            get
            {
                var standardBlock = Block;
                return standardBlock?.ExtractEncapsulatedCoreObject();
            }
        }

        public override object PropertyValue
        {
            get
            {
                // When no valid FB standard block is set, a fixed marker string is returned
                // instead of a core object.
                if (!AdapterIsAvailable || !IsValidStandardBlock(BlockCore))
                {
                    return "(Select NoneNode)";
                }
                return BlockCore;
            }
            set
            {
                // The "as" cast yields null for input that is not a core object, and null is not
                // filtered out here, unlike MsAdapter; when a block is set, null differs from it
                // and is passed on to the command.
                var newValue = PrepareInputValue(value) as ICoreObject;
                if (!Equals(newValue, BlockCore))
                {
                    UpdateValuesByCommand(newValue);
                }
            }
        }

        protected PrePostProcessingAdapterBase(IRuntimegroupInfo rtgInfo, ISafetyView safetyView) : base(rtgInfo, safetyView)
        {
        }

        /// <summary>
        /// Candidates are the controller's blocks that pass the same FB standard block rule used by
        /// PropertyValue, mapped to their wrapped core objects.
        /// </summary>
        public IList GetStandardValues() =>
            FCpu.GetAllBlocks()
                .Where(IsValidStandardBlock)
                .Select(t => t.ExtractEncapsulatedCoreObject())
                .ToList();

        /// <summary>
        /// Null and core objects the factory cannot wrap are rejected before the type check runs.
        /// </summary>
        private bool IsValidStandardBlock(ICoreObject blockCore) =>
            blockCore != null &&
            FailsafeCoreObjectFactory.TryCreate(blockCore, out FOM.IOfflineBlockBase result) &&
            IsValidStandardBlock(result);

        private bool IsValidStandardBlock(FOM.IOfflineBlockBase offlineBlockBase)
        {
            // If the "as" cast yields null, the "is" pattern fails first, so BlockType is never
            // read from null; for example, a standard FC fails on BlockType and a non-standard FB
            // fails on the type test.
            var standardBlockBase = offlineBlockBase as FOM.ICodeBlockBase;
            return standardBlockBase is FOM.IStandardBlock &&
                   standardBlockBase.BlockType == BlockClass.FB;
        }

        protected void UpdateValuesByCommand(ICoreObject coreObject)
        {
            ICommand command = SafetyView.CommandProcessor.CreateCommand(ChangeBlockCommandId);
            NameObjectCollection arguments = command.Arguments;
            arguments.Add("RuntimegroupInfo", m_RtgInfo);
            arguments.Add("ControllerTarget", SafetyView.Cpu);
            // The argument key comes from the subclass, so pre- and post-processing commands carry
            // the block under different names.
            arguments.Add(BlockCommandArgumentId, BusinessLogicHelper.GetBlock(coreObject));
            arguments.Add("RequiresInputValidation", false);
            SafetyView.CommandProcessor.Execute(command);
        }

        internal override void EventingInit()
        {
            if (IsAvailable(BlockCore))
            {
                // The name adapter is created here without a handler of its own; the subclass
                // hooks deliver name changes to OnPropertyChanged through the provider.
                m_BlockExtendedName = ((IBrowsable)(object)BlockCore).ExtendedNameAdapter(m_GenericBrowser);
                m_BlockMemberChecker = new BlockMemberChecker(MemberViewUtils.CreateMemberDataView(BlockCore, ViewElements.MemberList));
                m_BlockMemberChecker.MemberChanged += OnMemberChanged;
            }
            if (ProcessingBlockRelevantDataChangeProvider != null)
            {
                OnInitProcessingBlockRelevantDataChangeProvider(ProcessingBlockRelevantDataChangeProvider);
            }
        }

        protected override void DisposingEvents()
        {
            // Provider events are detached first, through the same subclass hook pattern used in
            // EventingInit.
            if (ProcessingBlockRelevantDataChangeProvider != null)
            {
                OnDisposeProcessingBlockRelevantDataChangeProvider(ProcessingBlockRelevantDataChangeProvider);
            }

            m_BlockMemberChecker?.Dispose();
            m_BlockExtendedName = null;
        }

        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // The current block is checked, not inputValue, and true is returned whatever the
            // outcome.
            ChangeErrorInfo(errorInfo);
            return true;
        }

        protected void ChangeErrorInfo(IErrorInfo errorInfo)
        {
            // The valid-block test runs first, so Block.BlockInterface is read only when Block is
            // a valid FB standard block.
            if (IsValidStandardBlock(BlockCore) && HasForbiddenMembers(Block.BlockInterface))
            {
                var errorDescription = new MultiLanguageString("PrePostProcessingInterfaceError", typeof(PlusRuntimegroupLeaf)).ToString();
                ErrorInfoChange(errorInfo, errorDescription, ErrorState.Error);
            }
            else
            {
                ErrorInfoChange(errorInfo, string.Empty, ErrorState.NoError);
            }
        }

        private bool HasForbiddenMembers(FOM.IBlockInterface blockInterface)
        {
            // Any elementary member in InOuts, Inputs or Outputs counts, while return members
            // count only when not typed "Void"; for example, one Bool input makes the block
            // forbidden, and a block whose only return is Void passes.
            return blockInterface.InOuts.AllElementaryMembers.Any()
                || blockInterface.Inputs.AllElementaryMembers.Any()
                || blockInterface.Outputs.AllElementaryMembers.Any()
                || blockInterface.Returns.AllElementaryMembers.Any(t => t.TypeName != "Void");
        }

        private void OnMemberChanged(object sender, SingleEventArgs e)
        {
            // A fresh info object starting at no error is filled by ChangeErrorInfo and sent with
            // the property change, since no caller supplies one here.
            IErrorInfo info = new Siemens.Automation.UI.Controls.RolloutInfo
            {
                ErrorState = ErrorState.NoError,
                ErrorDescription = string.Empty
            };
            ChangeErrorInfo(info);
            OnPropertyChanged(info);
        }
    }
}
