using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Base of the adapters of the safety editor's controls: the view they belong to, its F-CPU,
    /// the not-available texts and the hand-over of an edited value to the commands that store it.
    /// </summary>
    internal abstract class AbstractAdapter : AbstractCoreAdapter
    {
        protected readonly MultiLanguageString m_NotAvailableMls = new MultiLanguageString("NotAvailable", typeof(PlusRuntimegroupLeaf));
        protected readonly MultiLanguageString m_FobNotAvailableMls = new MultiLanguageString("FobNotAvailable", typeof(PlusRuntimegroupLeaf));
        protected readonly MultiLanguageString m_MsNotAvailableMls = new MultiLanguageString("MsNotAvailable", typeof(PlusRuntimegroupLeaf));
        protected readonly MultiLanguageString m_IdbNotAvailableMls = new MultiLanguageString("IdbNotAvailable", typeof(PlusRuntimegroupLeaf));
        // The texts of the kinds of F-OB that call the main safety block (each field's text has its name, as the ones above).
        protected readonly MultiLanguageString m_CyclicInterruptMls = new MultiLanguageString("CyclicInterrupt", typeof(PlusRuntimegroupLeaf));
        protected readonly MultiLanguageString m_ProgramCycleMls = new MultiLanguageString("ProgramCycle", typeof(PlusRuntimegroupLeaf));
        protected readonly MultiLanguageString m_SynchronousInterruptMls = new MultiLanguageString("SynchronousInterrupt", typeof(PlusRuntimegroupLeaf));
        protected readonly string m_AdapterNotAvailableString;

        protected AbstractAdapter(ISafetyView safetyView)
        {
            SafetyView = safetyView;
            m_AdapterNotAvailableString = m_NotAvailableMls.ToString();
        }

        /// <summary>
        /// The editor view the adapter's control stands in.
        /// </summary>
        internal ISafetyView SafetyView { get; }

        /// <summary>
        /// The F-CPU the view shows; null when it has none.
        /// </summary>
        protected IFCpu FCpu => SafetyView.FCpu.IsSome(out var fCpu) ? fCpu : null;

        internal IWorkingContext WorkingContext => ((IDlc)SafetyView).WorkingContext;

        /// <summary>
        /// The view's factory of the failsafe objects of core objects.
        /// </summary>
        protected Siemens.Welrator.Safety.Interface.FOM.Internal.IFailsafeCoreObjectFactory FailsafeCoreObjectFactory => SafetyView.FailsafeCoreObjectFactory;

        /// <summary>
        /// The objects a drop-down of the adapter offers; none unless the adapter names them.
        /// </summary>
        public virtual IEnumerable<IBrowsable> GetRootCollection()
        {
            return Enumerable.Empty<IBrowsable>();
        }

        /// <summary>
        /// After a command ran, the control shows the stored values and state anew.
        /// </summary>
        protected void UpdateUI(ICommand command)
        {
            Revalidate();
        }

        /// <summary>
        /// An edited value goes on to the command only while the control may be edited; else the
        /// control shows the stored value again.
        /// </summary>
        protected void SetAccessControlledPropertyValue(object value)
        {
            if (ReadOnly || !Enable)
            {
                SyncReverse();
                return;
            }
            SyncForward(value);
        }

        /// <summary>
        /// Stores the edited value (by its command).
        /// </summary>
        protected virtual void SyncForward(object inputValue)
        {
        }

        /// <summary>
        /// Sets the control back to the stored value.
        /// </summary>
        protected virtual void SyncReverse()
        {
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }

        /// <summary>
        /// The value the control shows.
        /// </summary>
        protected virtual object GetUiValue()
        {
            return PropertyValue;
        }

        protected static bool IsAvailable(ICoreObject coreObject)
        {
            return coreObject != null && !coreObject.IsTRef && !coreObject.IsDeleted;
        }

        protected static bool IsValid(IFObject fObject)
        {
            return fObject != null && fObject.IsValid;
        }
    }
}
