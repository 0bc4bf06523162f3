/*
 * Works out how a user datatype may be opened in the editor, both as one preferred open mode and
 * as the full list of modes that apply. The constructor attaches handlers to the ident consistency
 * manager, the type-instance state and an optional support state, and every handler ends in
 * InvalidateOpenMode so the base class computes the modes again. Dispose detaches those same
 * handlers. DetermineOpenMode tests the conditions in priority order and returns the first that
 * matches, while DetermineAllOpenModes walks the same tests, yields every match, adds an
 * ident-inconsistency mode and appends a default result only when needed.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Welrator.Lang.Interface;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    using Lang.Blocks.DOLExternal;
    #region<using>
    #endregion</using>
    /// <summary>
    /// open mode provider for <see cref="Siemens.Simatic.PlcLanguages.BlockLogic.UserDatatypeBase"/>
    /// </summary>
    internal class UserDatatypeOpenModeProvider : IecplObjectOpenModeProviderBase<UserDatatypeBase>
    {
        #region<Public Methods>
        #endregion</Public Methods>
        #region<private Fields>
        /// <summary>
        /// m_TypeInstanceState
        /// </summary>
        private readonly TypeInstanceState m_TypeInstanceState;

        /// <summary>
        /// Kept so Dispose can detach the ConsistencyChanged handler and the handler can ask for
        /// the current consistency again.
        /// </summary>
        private readonly IIdentConsistencyManager m_IdentConsistencyManager;
        /// <summary>
        /// May be null when the three-argument constructor is used, so every access is
        /// null-checked.
        /// </summary>
        private readonly ISupportState           m_SupportState;
        #endregion</private Fields>
        #region <Constructor>
        /// <summary>
        /// constructor
        /// </summary>
        public UserDatatypeOpenModeProvider(UserDatatypeBase userDatatype, IIdentConsistencyManager identConsistencyManager, OpenModeCaching openModeCaching = OpenModeCaching.None)
            :this(userDatatype, identConsistencyManager, null, openModeCaching)
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        public UserDatatypeOpenModeProvider(UserDatatypeBase userDatatype, IIdentConsistencyManager identConsistencyManager, ISupportState supportState, OpenModeCaching openModeCaching = OpenModeCaching.None)
            : base(userDatatype, openModeCaching)
        {
            if (identConsistencyManager == null)
            {
                throw new ArgumentNullException("identConsistencyManager");
            }

            m_IdentConsistencyManager = identConsistencyManager;
            // Initial snapshot of ident consistency; the change handler compares against it so it
            // only invalidates when the value really flips.
            m_IdentsConsistent = m_IdentConsistencyManager.IsConsistent(userDatatype);
            m_IdentConsistencyManager.ConsistencyChanged += IdentConsistencyManagerConsistencyChanged;

            // The state instance is stored so Dispose detaches from the same object the handler
            // was attached to.
            m_TypeInstanceState = IecplObject.CurrentTypeInstanceState;
            m_TypeInstanceState.Changed += CurrentTypeInstanceStateChanged;

            m_SupportState = supportState;
            if (m_SupportState != null)
            {
                m_SupportState.SupportStateChanged += OnSupportStateChanged;
            }
        }
        #endregion </Constructor>

        #region<IecplObjectOpenModeProviderBase implementation>
        /// <see cref="IecplObjectOpenModeProviderBase{TIecplObject}.DetermineOpenMode"/>
        protected override IOpenMode DetermineOpenMode()
        {
            IMessageCell messageCell;
            // Unsupported objects win over every other condition, and the message explaining why
            // is carried into the DoNotOpen descriptor.
            if (IecplObject.IsSupported(out messageCell, false) == false)
            {
                return new DoNotOpen(new MessageBasedOpenModeDescriptor(messageCell));
            }

            bool isInLib = IsInLibrary(IecplObject.PLC);

            // Objects inside a library open read-only, and this test comes before write
            // protection, so a protected library object gets plain OpenReadOnly without the
            // protection message.
            if (IecplObject.IsReadOnly | isInLib)
            {
                return new OpenReadOnly();
            }
            if (IecplObject.IsWriteProtected)
            {
                return new OpenProtected(new MessageIdBasedOpenModeDescriptor("FeedbackBlocklogic", "BL_BLOCK_READONLY_KNOW_HOW_PROTECTED"));
            }

            if (IecplObject.IsLockedInstanceOfLibraryUserType)
            {                
                if (isInLib)
                {
                    return new OpenReadOnly();
                }
                return new OpenReadOnly(new InstanceOfLibraryTypeOpenModeDescriptor());
            }

            // An active by-copy instance that is in work is editable even though it relates to a
            // library type.
            var byCopyService = IecplObject.CoreObject.AccessService<IByCopyInstanceObject>();
            if (byCopyService != null && byCopyService.IsInWork())
            {
                return new OpenEditable(new InstanceOfLibraryTypeOpenModeDescriptor());
            }

            // Final fallback: a null message means nothing blocks editing, otherwise the message
            // explains why the object cannot be opened.
            messageCell = IecplObject.CanOpen(true);
            if (messageCell == null)
            {
                return new OpenEditable();
            }

            return new DoNotOpen(new MessageBasedOpenModeDescriptor(messageCell));
        }

        /// <summary>
        /// Yields every matching mode in the same priority order as DetermineOpenMode; it is also
        /// the only place that reads m_IdentsConsistent.
        /// </summary>
        protected override IEnumerable<IOpenMode> DetermineAllOpenModes()
        {
            // Cleared by any earlier match, so the default editable mode is only offered when no
            // special mode applies.
            bool provideDefaultOpenMode = true;

            IMessageCell messageCell;
            if (IecplObject.IsSupported(out messageCell, false) == false)
            {
                provideDefaultOpenMode = false;
                yield return new DoNotOpen(new MessageBasedOpenModeDescriptor(messageCell));
            }

            bool isInLib = IsInLibrary(IecplObject.PLC);

            if (IecplObject.IsReadOnly | isInLib)
            {
                provideDefaultOpenMode = false;
                yield return new OpenReadOnly();
            }

            if (IecplObject.IsWriteProtected)
            {
                provideDefaultOpenMode = false;
                yield return new OpenProtected(new MessageIdBasedOpenModeDescriptor("FeedbackBlocklogic", "BL_BLOCK_READONLY_KNOW_HOW_PROTECTED"));
            }

            if (IecplObject.IsLockedInstanceOfLibraryUserType)
            {
                provideDefaultOpenMode = false;
                
                if (isInLib)
                {
                    yield return new OpenReadOnly();
                }else
                {
                    yield return new OpenReadOnly(new InstanceOfLibraryTypeOpenModeDescriptor());
                }
            }

            var byCopyService = IecplObject.CoreObject.AccessService<IByCopyInstanceObject>();
            if (byCopyService != null && byCopyService.IsInWork())
            {
                provideDefaultOpenMode = false;
                yield return new OpenEditable(new InstanceOfLibraryTypeOpenModeDescriptor());
            }

            if (!m_IdentsConsistent)
            {
                provideDefaultOpenMode = false;
                yield return new OpenReadOnly(new MessageIdBasedOpenModeDescriptor("FeedbackBlocklogic", "BL_BLOCK_READONLY_IDENTS_INCONSISTENT"));
            }

            messageCell = IecplObject.CanOpen(true);
            // With no blocking message and some mode already yielded, nothing more is added. For
            // example, a read-only object whose CanOpen returns null yields only OpenReadOnly,
            // while a supported, writable, consistent object yields only OpenEditable.
            if (messageCell == null && provideDefaultOpenMode == false)
            {
                yield break;
            }

            // A non-null message still adds DoNotOpen even after other modes were yielded.
            yield return messageCell == null
                             ? (IOpenMode)new OpenEditable()
                             : (IOpenMode)new DoNotOpen(new MessageBasedOpenModeDescriptor(messageCell));
        }

        /// <see cref="IecplObjectOpenModeProviderBase{TIecplObject}.Dispose(Boolean)"/>
        protected override void Dispose(bool disposing)
        {
            // Handlers are detached only on explicit disposal, so the event sources stop holding
            // references to this provider.
            if(disposing)
            {
                m_IdentConsistencyManager.ConsistencyChanged -= IdentConsistencyManagerConsistencyChanged;
                m_TypeInstanceState.Changed -= CurrentTypeInstanceStateChanged;
                if (m_SupportState != null)
                {
                    m_SupportState.SupportStateChanged -= OnSupportStateChanged;
                }                
            }

            base.Dispose(disposing);
        }

        #endregion </IecplObjectOpenModeProviderBase implementation>

        private void IdentConsistencyManagerConsistencyChanged(object sender, IdentConsistencyChangedEventArgs e)
        {
            // The manager raises this for any object, so only changes for the datatype this
            // provider serves are handled.
            if (e.IecplObject == IecplObject)
            {
                bool newValue = m_IdentConsistencyManager.IsConsistent(IecplObject);
                // Invalidation is skipped when the consistency value is unchanged, avoiding a
                // needless recomputation of the open modes.
                if (m_IdentsConsistent != newValue)
                {
                    m_IdentsConsistent = newValue;
                    InvalidateOpenMode(null);
                }
            }
        }

        /// <summary>
        /// Any change of the type-instance state may alter the locked or by-copy checks, so the
        /// modes are always recomputed.
        /// </summary>
        private void CurrentTypeInstanceStateChanged(object sender, EventArgs currentOpenMode)
        {
            InvalidateOpenMode(null);
        }

        /// <summary>
        /// A null PLC is treated as not in a library.
        /// </summary>
        private bool IsInLibrary(VELVOTROInfo plc)
        {
            if (plc == null)
                return false;

            switch (plc.Environment)
            {
                // All three library environments count as library, and every other environment
                // falls through to false.
                case TargetEnvironment.UserLibrary:
                case TargetEnvironment.S7Library:
                case TargetEnvironment.TechLibrary:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Support state affects the IsSupported check at the top of both determination methods.
        /// </summary>
        private void OnSupportStateChanged(object sender, EventArgs args)
        {
            InvalidateOpenMode(null);
        }

        #region Fields
        /// <summary>
        /// Updated only by IdentConsistencyManagerConsistencyChanged after its first assignment in
        /// the constructor.
        /// </summary>
        private bool m_IdentsConsistent;
        #endregion Fields
    }
}
