/*
 * Exposes the runtime group's linked main safety block as an editable property value. Reading
 * follows the RuntimegroupInfoToMainSafety relation from the runtime group core, and falls back to
 * a not-available text when the adapter is unavailable, no classifier exists, or the classifier
 * does not judge the block Valid. Writing a different block does not touch the link directly; a
 * "S7FP.ChangeMainSafetyBlock" command built from the runtime group info, controller and block is
 * executed instead. EventingInit subscribes to link add/remove and block name changes,
 * DisposingEvents detaches them again, and GetStandardValues lists the valid main safety blocks as
 * choices.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;

using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Siemens.Welrator.Safety.UI
{
    internal class MsAdapter : BlockAdapterBase, IStandardValues
    {
        private RemoveLinkOperator m_RtgBlockRemove;
        private AddLinkOperator m_RtgBlockAdd;

        /// <summary>
        /// Resolved on every access by following the relation from RtgCore, so it reflects the
        /// current link; it is null when RtgCore is null.
        /// </summary>
        protected override ICoreObject BlockCore => RtgCore?.GetLinkedObject(RuntimegroupInfo.RuntimegroupInfoToMainSafety);

        /// <summary>
        /// False tells the base class not to add a none entry, unlike the pre/post processing
        /// adapters, which return true.
        /// </summary>
        protected override bool IncludeNoneNode
        {
            get { return false; }
        }

        protected RelationId RelationId
        {
            get { return RuntimegroupInfo.RuntimegroupInfoToMainSafety; }
        }

        public MsAdapter(IRuntimegroupInfo rtgInfo, ISafetyView safetyView) : base(rtgInfo, safetyView)
        {
        }

        public override string PropertyName
        {
            get { return "MsAdapter"; }
        }

        internal override void EventingInit()
        {
            if (IsAvailable(RtgCore))
            {
                // Both operators watch the same relation on RtgCore, one for removal and one for
                // addition, and both report to the same OnRtgBlockChanged handler.
                m_RtgBlockRemove = new RemoveLinkOperator(RtgCore, RelationId, m_NotificationService, false);
                m_RtgBlockRemove.CoreLinkChanged += OnRtgBlockChanged;
                m_RtgBlockAdd = new AddLinkOperator(RtgCore, RelationId, m_NotificationService, false);
                m_RtgBlockAdd.CoreLinkChanged += OnRtgBlockChanged;
            }
            // The extended name adapter is only created when a block is linked at the time of this
            // call.
            if (IsAvailable(BlockCore))
            {
                m_BlockExtendedName = ((IBrowsable)(object)BlockCore).ExtendedNameAdapter(m_GenericBrowser);
                m_BlockExtendedName.PropertyChanged += OnMsNameChanged;
            }
        }

        public override object PropertyValue
        {
            get
            {
                // Same domain test as ValidateValue, except that adapter availability is checked
                // here rather than IsAvailable(BlockCore).
                if (!AdapterIsAvailable || m_Classifier == null || m_Classifier.IsInDomain(BlockCore) != ClassifierResult.Valid)
                {
                    return m_NotAvailableMls.ToString();
                }
                return BlockCore;
            }
            set
            {
                var newCoreObject = PrepareInputValue(value);
                // Input that PrepareInputValue cannot turn into a core object is ignored, so the
                // current link is kept.
                if (newCoreObject == null)
                {
                    return;
                }
                // No command is executed when the selected block is already the linked one.
                if (!Equals(newCoreObject, BlockCore))
                {
                    UpdateValuesByCommand(newCoreObject);
                }
            }
        }

        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // The result is true on both paths; an invalid block is reported only through
            // errorInfo.
            if (!IsAvailable(BlockCore) || m_Classifier == null || m_Classifier.IsInDomain(BlockCore) != ClassifierResult.Valid)
            {
                ErrorInfoChange(errorInfo, m_MsNotAvailableMls.ToString(), ErrorState.Error);
                return true;
            }
            ErrorInfoChange(errorInfo, string.Empty, ErrorState.NoError);
            // The soft indication is removed only when the linked block passes the domain check.
            RemoveSoftIndication();
            return true;
        }

        protected override void DisposingEvents()
        {
            // The handler is detached before the reference is dropped, so the name adapter no
            // longer calls into this adapter.
            if (m_BlockExtendedName != null)
            {
                m_BlockExtendedName.PropertyChanged -= OnMsNameChanged;
            }
            m_BlockExtendedName = null;
            // Each operator is detached, disposed and set to null, so calling this again does
            // nothing for them.
            if (m_RtgBlockAdd != null)
            {
                m_RtgBlockAdd.CoreLinkChanged -= OnRtgBlockChanged;
                m_RtgBlockAdd.Dispose();
                m_RtgBlockAdd = null;
            }
            if (m_RtgBlockRemove != null)
            {
                m_RtgBlockRemove.CoreLinkChanged -= OnRtgBlockChanged;
                m_RtgBlockRemove.Dispose();
                m_RtgBlockRemove = null;
            }
        }

        private void OnMsNameChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            OnPropertyChanged(sender, e);
        }

        private void UpdateValuesByCommand(ICoreObject co)
        {
            ICommand command = SafetyView.CommandProcessor.CreateCommand("S7FP.ChangeMainSafetyBlock");
            NameObjectCollection arguments = command.Arguments;
            arguments.Add("RuntimegroupInfo", m_RtgInfo);
            arguments.Add("ControllerTarget", SafetyView.Cpu);
            // The core object is turned into a block by BusinessLogicHelper.GetBlock; validation
            // is switched off through the RequiresInputValidation argument.
            arguments.Add("MainSafetyBlock", BusinessLogicHelper.GetBlock(co));
            arguments.Add("RequiresInputValidation", false);
            SafetyView.CommandProcessor.Execute(command);
        }

        /// <summary>
        /// Explicit implementation, so it is reachable only through an IStandardValues reference;
        /// each value in the finder's result is mapped to its wrapped core object.
        /// </summary>
        IList IStandardValues.GetStandardValues() =>
            BlocksFinder.FindAllValidMainSafetyBlocks(FCpu, FRuntimegroup).Values.Select(t => t.ExtractEncapsulatedCoreObject()).ToList();
    }
}
