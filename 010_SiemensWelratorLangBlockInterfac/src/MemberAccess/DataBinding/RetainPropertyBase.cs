using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DataObjects;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Extensions;
using Siemens.Welrator.Lang.BlockInterface.KnowHow;
using Siemens.Welrator.Lang.BlockInterface.Visitor.MemberTreeData.ValueHolder;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.DataVisitor;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Visitor.MemberTreeData.ValueHolder;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
using System.ComponentModel;
using Siemens.Automation.ObjectFrame.Meta.Operation;
using Siemens.Welrator.Lang.BlockInterface.EventMgmt;
using Siemens.Welrator.Lang.Types.Public;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.DataBinding;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Titles;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

    using System.Linq;

    using Siemens.Welrator.Lang.BlockInterface.DebugService;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;

    /// <summary>
    /// A property that has a <see cref="TData"/> where TData is <see cref="bool"/> or <see cref="Siemens.Simatic.Lang.BlockInterface.DOLExternal.ParameterArea"/>
    /// </summary>
    internal abstract class RetainPropertyBase<TData> : MemberPropertyAdapter<TData>
    {
        #region Constructors

        /// <summary>
        /// C'Tor
        /// </summary>
        /// <param name="container">The data container with the adapters</param>
        /// <param name="propertyName">The name of the poperty</param>
        /// <param name="getter">The getter delegate that returns the property from the member</param>
        /// <param name="setter">The setter delegate that sets the property at the member</param>
        protected RetainPropertyBase(UiObjectMember container,
            MemberProperty propertyName,
            Func<Member,TData> getter,
            Action<Member,TData> setter = null)
            :base(container, propertyName, getter, setter)
        {
        }

        #endregion Constructors

        #region IPropertyAdapter Members

        /// <summary>
        /// Get/Set whether the Property is read only
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                if (Utilities.UseGlobalRemanence(Member))
                {
                    // In global mode the cell is read-only with extension memory, a read-only
                    // global adapter, or when the view shows global remanence.
                    return Utilities.IsExtensionMemoryActive(Member.Declaration) || GlobalRemanenceAdapter.ReadOnly || Member.MemberViewPrivate.CanShow(ViewElements.GlobalRemanence);
                }
                return base.ReadOnly;
            }
        }

        #endregion IPropertyAdapter Members

        #region Global Remanence

        /// <summary>
        /// Gets the adapter doing the global Retain handling (i.e. Retain in its older form)
        /// </summary>
        public IPropertyAdapter GlobalRemanenceAdapter
        {
            get
            {
                // Resolved lazily from the view's container under this adapter's own property
                // name, then subscribed to once.
                if (m_GlobalRemanence == null)
                {
                    m_GlobalRemanence = Member.MemberViewPrivate.GetPropertyContainer()[PropertyNameString];
                    // RegisterEvents reads GlobalRemanenceAdapter again; this is not recursive
                    // because m_GlobalRemanence is already set.
                    this.RegisterEvents(true);
                }
                return m_GlobalRemanence;
            }
        }

        /// <summary>
        /// Register for changed events and remove handlers from the GlobalRemanence adapter 
        /// </summary>
        /// <param name="register"></param>
        protected override void RegisterEvents(bool register)
        {
            base.RegisterEvents(register);
            // Registration is skipped outside global mode; unregistering always passes, so
            // handlers can still be removed.
            if (register && (Utilities.UseGlobalRemanence(Member) == false || GlobalRemanenceAdapter == null))
            {
                return;
            }
            // m_Registered prevents duplicate handlers when both the lazy getter and the base
            // registration subscribe.
            if ((m_GlobalRemanence != null) && (m_Registered != register))
            {
                m_Registered = register;
                if (register == true)
                {
                    m_GlobalRemanence.PropertyChanged += OnGlobalRemancenceChanged;
                }
                else
                {
                    m_GlobalRemanence.PropertyChanged -= OnGlobalRemancenceChanged;
                }
            }
        }

        #endregion Global Remanence

        #region Data Members

        /// <summary>
        /// Tracks whether this adapter's handler is currently attached to the global adapter.
        /// </summary>
        bool m_Registered = false;
        private IPropertyAdapter m_GlobalRemanence;

        #endregion Data Members

        #region Private Helpers

        /// <summary>
        /// Called when [global remancence changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs"/> instance containing the event data.</param>
        private void OnGlobalRemancenceChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Forwards the original reason so listeners see the same kind of change as on the
            // global adapter.
            FirePropertyChangedEvent(e.PropertyChangedReason);
        }

        #endregion Private Helpers
    }
}
