/*
 * Shows, read-only, the text for the kind of organisation block that calls the runtime group's
 * main safety block, and reports a hard error when that caller is a synchronous interrupt block
 * the CPU does not allow. A FobOperator watches the runtime group's links. When a link is added or
 * removed, the adapter throws the operator away, builds a new one with fresh subscriptions, and
 * then raises a full property update so bound views read the text again. Disposal detaches both
 * handlers and disposes the operator.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics;
using IFProgramCycleOrganisationBlock = global::Siemens.Welrator.Safety.Tia.Common.Euro4Diac.IFProgramCycleOrganisationBlock;
using IFSynchronousInterruptOrganisationBlock = global::Siemens.Welrator.Safety.Tia.FOM.Export.IFSynchronousInterruptOrganisationBlock;

namespace Siemens.Welrator.Safety.UI
{
    internal class FobSubtypeAdapter : AbstractAdapter
    {
        #region private
        /// <summary>
        /// Runtime group whose main-safety caller decides both the shown text and the validation
        /// result; fixed for the adapter's lifetime.
        /// </summary>
        private readonly IFRuntimegroup m_RuntimeGroup;
        /// <summary>
        /// Runtime group logic taken from the safety view; here it only answers whether the group's
        /// CPU allows a synchronous cycle.
        /// </summary>
        private readonly IRuntimegroupLogic m_RtgLogic;

        ///<summary>
        /// Operator for Add of RTGroup/FOB links.
        ///<summary>
        private FobOperator m_FobOperator;

        #endregion

        #region ctor
        public FobSubtypeAdapter(ISafetyView safetyView, IFRuntimegroup runtimegroup)
            : base(safetyView)
        {
            m_RuntimeGroup = runtimegroup;
            m_RtgLogic = safetyView.RuntimegroupLogic;
            EventingInit();
        }
        #endregion

        #region Eventing
        /// <summary>
        /// Called from the constructor and again after every link change. Each call creates a new
        /// operator for the same runtime group and subscribes the same two handlers to its remove
        /// and add link operators.
        /// </summary>
        private void EventingInit()
        {
            m_FobOperator = new FobOperator(m_RuntimeGroup, SafetyView);
            m_FobOperator.RemoveLinkOperator.CoreLinkChanged += OnRtgFobRemoved;
            m_FobOperator.AddLinkOperator.CoreLinkChanged += OnRtgFobAdded;
        }

        /// <summary>
        /// DisposingEvents must run first so the old operator's handlers are detached and it is
        /// disposed before its field is overwritten.
        /// </summary>
        private void EventingUpdate()
        {
            DisposingEvents();
            EventingInit();
        }

        private void OnRtgFobRemoved(object sender, EventArgs e)
        {
            FobChanged();
        }

        private void OnRtgFobAdded(object sender, EventArgs e)
        {
            FobChanged();
        }
        #endregion

        #region Adapter overwrites

        /// <summary>
        /// The value can never be edited here; the PropertyValue setter throws.
        /// </summary>
        public override bool ReadOnly => true;

        /// <summary>
        /// Follows the runtime group at each read, so the field greys out as soon as the group
        /// loses its valid FOB.
        /// </summary>
        public override bool Enable => m_RuntimeGroup.HasValidFob;

        public override string PropertyName => "FobSubtype";

        /// <summary>
        /// No converter is needed because PropertyValue already returns a display string.
        /// </summary>
        public override TypeConverter TypeConverter => null;

        public override object PropertyValue
        {
            get
            {
                return GetFobSubtype();
            }
            set
            {
                throw new NotImplementedException("Set for FobSubtypeAdapter isn't implemented!");
            }
        }

        /// <summary>
        /// win-32 interface exposure
        /// </summary>
        public override object GetService(Type serviceType)
        {
            // Returns this adapter for its three interfaces and null for any other type.
            if (serviceType == typeof(IPropertyAdapter))
                return this;

            if (serviceType == typeof(IPropertyValidateValue))
                return this;

            if (serviceType == typeof(IDisposable))
                return this;

            return null;
        }
        #endregion

        #region Validater overwrites

        /// <summary>
        /// Validate input value.
        /// should be called always prior to use of any "SetValue()".
        /// This validater just sets a hard error indication
        /// </summary>
        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext,
                                           CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Fails only when all three conditions hold: a valid FOB, a synchronous interrupt
            // block as its caller, and a CPU that disallows a synchronous cycle. Any other case,
            // including no FOB at all, returns true. The input value itself is not examined.
            if (m_RuntimeGroup.HasValidFob && m_RuntimeGroup.MainBlocks.SafetyMainCaller is IFSynchronousInterruptOrganisationBlock 
                && !m_RtgLogic.IsSynchronousCycleAllowed(m_RuntimeGroup.FCpu))
            {
                // The message key is looked up in the resources of PlusRuntimegroupLeaf, not in
                // those of this adapter.
                MultiLanguageString message = new MultiLanguageString("MsgSynchFobIsNotAllowedForPlc", typeof(PlusRuntimegroupLeaf));
                SetHardErrorIndication(errorInfo, message);
                return false;
            }

            return true;
        }

        #endregion

        #region IDisposable override

        protected override void Disposing(bool disposing)
        {
            // The base is disposed first; event teardown runs only for explicit disposal
            // (disposing true), not from finalization.
            base.Disposing(disposing);
            if (disposing)
            {
                DisposingEvents();
            }
        }

        /// <summary>
        /// Because of the null check and the reset to null, a second call does nothing;
        /// EventingUpdate relies on this before it re-creates the operator.
        /// </summary>
        protected override void DisposingEvents()
        {
            if (m_FobOperator != null)
            {
                m_FobOperator.RemoveLinkOperator.CoreLinkChanged -= OnRtgFobRemoved;
                m_FobOperator.AddLinkOperator.CoreLinkChanged -= OnRtgFobAdded;
                m_FobOperator.Dispose();
                m_FobOperator = null;
            }
        }

        #endregion

        #region public methods

        /**
         * Returns if the related fob is valid.
         */
        public bool FobIsAvailable()
        {
            return m_RuntimeGroup.HasValidFob;
        }
        #endregion

        #region private methods
        /**
         * Gets the subtype text of the organisation block calling the main safety block
         */
        private string GetFobSubtype()
        {
            // The types are tested in this order: cyclic interrupt, program cycle, synchronous
            // interrupt. A valid FOB whose caller matches none of them falls through to the
            // not-available text, the same as having no valid FOB.
            if (m_RuntimeGroup.HasValidFob)
            {
                if (m_RuntimeGroup.MainBlocks.SafetyMainCaller is IFCyclicInterruptOrganisationBlock)
                    return m_CyclicInterruptMls.ToString(CultureInfo.InvariantCulture);
                if (m_RuntimeGroup.MainBlocks.SafetyMainCaller is IFProgramCycleOrganisationBlock)
                    return m_ProgramCycleMls.ToString(CultureInfo.InvariantCulture);
                if (m_RuntimeGroup.MainBlocks.SafetyMainCaller is IFSynchronousInterruptOrganisationBlock)
                    return m_SynchronousInterruptMls.ToString(CultureInfo.InvariantCulture);
            }

            return m_FobNotAvailableMls.ToString(CultureInfo.InvariantCulture);
        }

        private void FobChanged()
        {
            // The operator is rebuilt before the event is raised. AllReasonUpdateAllEventArgs asks
            // listeners to refresh every aspect of the property, not only its value.
            EventingUpdate();
            // property changed
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }
        #endregion
    }
}
