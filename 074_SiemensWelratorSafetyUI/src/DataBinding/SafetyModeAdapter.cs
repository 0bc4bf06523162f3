/*
 * Tracks the safety mode state of one device and exposes it as a read-only bound value. The state
 * is recomputed when the safety mode service raises its change event, mapped by event type, or on
 * demand through CanDeactivateSafetyMode. The service is queried only while the device's editor
 * scope is Offline, Online or Lifelist. When the state changes, the adapter refreshes the
 * not-called runtime group list on its converter, then raises a property change followed by its
 * own SafetyModeChanged event, marshalling both onto the synchronizer's thread when required.
 */
using System;
using System.ComponentModel;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Networking.OnlineData;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.Controls;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    internal class SafetyModeAdapter : BaseAdapter, ISafetyModeChanged, IPropertyValidate
    {
        #region Fields
        /// <summary>
        /// Used only to obtain the core object whose editor scope decides whether the safety mode
        /// may be queried.
        /// </summary>
        private readonly IProgrammableDevice m_Device;
        private readonly ISafetyModeService m_SafetyModeService;

        /// <summary>
        /// Cached state returned by PropertyValue; it starts as Unknown and is written by
        /// CanDeactivateSafetyMode and by service events.
        /// </summary>
        private SafetyModeState m_CurrentSafetyModeState;
        /// <summary>
        /// Payload of SafetyModeChanged; the service event path derives it from the event args,
        /// while CanDeactivateSafetyMode gets it from the service.
        /// </summary>
        private bool m_CanDeactivateSafetyMode;

        private readonly ISynchronizeInvoke m_Synchronizer;
        /// <summary>
        /// Created lazily in two places, and both refresh its RuntimegroupList from the service's
        /// NotCalledRtgNumbers.
        /// </summary>
        private SafetyModeConverter m_TypeConverter;
        private EventHandler<SafetyModeChangedEventArgs> m_SafetyModeChangedEventHandler = null;

        /// <summary>
        /// Wraps parameterless methods so they can be passed to ISynchronizeInvoke.Invoke.
        /// </summary>
        private delegate void FirePropertyChangeEventDelegate();

        private readonly IEditorScopeEvaluator m_EditorScopeEvaluator;
        #endregion

        #region Construction
        /// <summary>
        /// device, editorScopeEvaluator, synchronizer and safetyModeService throw
        /// ArgumentNullException when null; the other two arguments go to the base unchecked here.
        /// The service subscription made here is removed in Dispose.
        /// </summary>
        public SafetyModeAdapter(IProgrammableDevice device,
                                 IEditorScopeEvaluator editorScopeEvaluator,
                                 ISynchronizeInvoke synchronizer,
                                 ISafetyModeService safetyModeService,
                                 IFailsafeOnlineService failsafeOnlineService,
                                 Func<ICoreObject, IOnlineEventProvider> onlineEventProvider)
            : base(failsafeOnlineService, onlineEventProvider)
        {
            m_Device = device ?? throw new ArgumentNullException("device");
            m_EditorScopeEvaluator = editorScopeEvaluator ?? throw new ArgumentNullException(nameof(editorScopeEvaluator));

            m_Synchronizer = synchronizer ?? throw new ArgumentNullException("synchronizer");
            m_SafetyModeService = safetyModeService ?? throw new ArgumentNullException("safetyModeService");
                m_SafetyModeService.SafetyModeChangedEvent += SafetyModeServiceChanged;
            m_CurrentSafetyModeState = SafetyModeState.Unknown;
        }
        #endregion

        #region Properties
        /// <summary>
        ///   Returns the name of the property used in this adapter
        /// </summary>
        protected override string PropertyName
        {
            // The property name is the full type name of SafetyModeState.
            get { return typeof(SafetyModeState).ToString(); }
        }

        /// <summary>
        /// Get the PropertyValue associated with the property "SafetyMode" inside the
        /// "SafetyModeAdapter"
        /// </summary>
        protected override Type PropertyType
        {
            get
            {
                return typeof(SafetyModeState);
                
            }
        }

        /// <summary>
        /// Gets and sets the value of a attribute.
        /// </summary>
        protected override object PropertyValue
        {
            get { return m_CurrentSafetyModeState; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// indicates if an binding adapter is read only
        /// </summary>
        protected override bool ReadOnly
        {
            get { return true; }
        }

        /// <summary>
        ///   A type converter for the <see cref = "SafetyModeState" /> class
        /// </summary>
        protected override TypeConverter TypeConverter
        {
            get
            {
                if (m_TypeConverter == null)
                {
                    m_TypeConverter = new SafetyModeConverter();
                }
                // Every read refreshes the list, so the converter shows the service's current
                // not-called runtime groups even without a state change.
                m_TypeConverter.RuntimegroupList = m_SafetyModeService.NotCalledRtgNumbers;
                return m_TypeConverter;
            }
        }
        #endregion

        /// <summary>
        /// Overwritten FirePropertyChanged, in order to ensure firing this event even in a non UI 
        /// thread if Synchronization object is given.
        /// </summary>
        protected override void FirePropertyChanged()
        {
            if ((m_Synchronizer != null) && m_Synchronizer.InvokeRequired)
            {
                // The delegate binds base.FirePropertyChanged non-virtually, so the marshalled
                // call does not loop back into this override. Invoke runs synchronously, so the
                // property change completes before SafetyModeChanged is raised.
                TrySyncInvoke(new FirePropertyChangeEventDelegate(base.FirePropertyChanged), null);
                TrySyncInvoke(new FirePropertyChangeEventDelegate(FireSafetyModeChangedEvent), null);
            }
            else
            {
                base.FirePropertyChanged();
                FireSafetyModeChangedEvent();
            }
        }

        /// <summary>
        /// events that indicate changes to the safety mode.
        /// </summary>
        event EventHandler<SafetyModeChangedEventArgs> ISafetyModeChanged.SafetyModeChanged
        {
            add
            {
                m_SafetyModeChangedEventHandler += value;
            }

            remove
            {
                m_SafetyModeChangedEventHandler -= value;
            }
        }

        /// <summary>
        /// Update and notify everybody that the value has changed to ensure dependent controls are updated.
        /// </summary>
        void IPropertyValidate.ValidateValue()
        {
            // Re-raises both notifications with the cached state; nothing is recomputed.
            FirePropertyChanged();
        }

        protected override void Dispose(bool disposing)
        {
            // base.Dispose runs even if removing the service subscription throws.
            try
            {
                if (disposing)
                {
                    if (m_SafetyModeService != null)
                    {
                        m_SafetyModeService.SafetyModeChangedEvent -= SafetyModeServiceChanged;
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

#region Was done inside CheckLogic before split
        /// <summary>
        /// Determines the current safety mode state and whether the safety mode can be deactivated.
        /// </summary>
        public Boolean CanDeactivateSafetyMode(bool forceSafetyModeUpdate = false)
        {
            // Stores the freshly determined state but raises no notification itself.
            m_CurrentSafetyModeState = DetermineSafetyModeStateAsync(forceSafetyModeUpdate);

            // The && short-circuits, so CanDeactivate is queried only when the state is Activated;
            // for example, Offline yields false without asking the service. The result is also
            // cached for the next SafetyModeChanged.
            return (m_CanDeactivateSafetyMode = m_CurrentSafetyModeState == SafetyModeState.Activated  &&  m_SafetyModeService.CanDeactivate());
        }

        private void FireSafetyModeChangedEvent()
        {
            if (m_SafetyModeChangedEventHandler != null)
            {
                // Sends the cached flag, which is not recomputed at the time the event is raised.
                m_SafetyModeChangedEventHandler(this, new SafetyModeChangedEventArgs(m_CanDeactivateSafetyMode));
            }
        }

        private void SafetyModeServiceChanged(object sender, SafetyModeEventArgs e)
        {
            SafetyModeState currentSafetyModeState;
            // CheckProgramConsistency takes the state from the args, OnlineToOffline resets it to
            // Unknown, QueryOpSafetyModePre runs the pre action, and any other type queries the
            // service.
            if (e.ChangeEventType == SafetyModeEventType.CheckProgramConsistency)
            {
                currentSafetyModeState = e.CurrentSafetyModeState;
            }
            else if (e.ChangeEventType == SafetyModeEventType.OnlineToOffline)
            {
                currentSafetyModeState = SafetyModeState.Unknown;
            }
            else if (e.ChangeEventType == SafetyModeEventType.QueryOpSafetyModePre)
            {
                currentSafetyModeState = DetermineSafetyModeStateSplittedPre();
            }
            else if (e.ChangeEventType == SafetyModeEventType.QueryOpSafetyModePost)
            {
                // The post action's result is not used and the state stays as it is, so no
                // notification follows.
                DetermineSafetyModeStateSplittedPost();
                return;
            }
            else
            {
                currentSafetyModeState = DetermineSafetyModeStateAsync();
            }

            // Nothing happens when the state is unchanged, even if e.SafetyModeCanbeDisabled
            // differs. Example: Activated followed by OnlineToOffline gives Unknown, so the flag
            // becomes false, the list is refreshed and both events fire.
            if (currentSafetyModeState != m_CurrentSafetyModeState)
            {
                m_CurrentSafetyModeState = currentSafetyModeState;
                m_CanDeactivateSafetyMode = m_CurrentSafetyModeState == SafetyModeState.Activated && e.SafetyModeCanbeDisabled;
                UpdateListOfNotCalledRuntimegroups();
                FirePropertyChanged();
            }
        }

        private void TrySyncInvoke(Delegate method, object[] args)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }

            // Any exception type other than InvalidOperationException propagates to the caller.
            try
            {
                m_Synchronizer.Invoke(method, args);
            }
            catch (InvalidOperationException)
            {
                // Ignore exception, if invoke is called before a handle is created
            }
        }

        private SafetyModeState DetermineSafetyModeStateAsync(bool forceSafetyModeUpdate = false)
        {
            // The scope is checked before the online state: a scope outside the allowed three
            // gives Unknown, an allowed scope with the associated PLC offline gives Offline, and
            // only then is the service asked.
            if (!CanGetSafetyMode())
            {
                return SafetyModeState.Unknown;
            }
            
            if (!FailsafeOnlineService.IsAssociatedPlcOnline)
            {
                return SafetyModeState.Offline;
            }

            return m_SafetyModeService.GetSafetyModeStateAsync(forceSafetyModeUpdate);
        }
        #endregion

        #region IOPSync
        private SafetyModeState DetermineSafetyModeStateSplittedPre()
        {
            SafetyModeState safetyModeState = SafetyModeState.Unknown;
            if (CanGetSafetyMode())
            {
                // Outside the allowed scopes the pre action is not run, and Unknown is reported.
                safetyModeState = m_SafetyModeService.GetSafetyModeStatePreAction();
            }
            return safetyModeState;
        }

        private void DetermineSafetyModeStateSplittedPost()
        {
            if (CanGetSafetyMode())
            {
                m_SafetyModeService.GetSafetyModeStatePostAction();
            }
        }
        #endregion

        private void UpdateListOfNotCalledRuntimegroups()
        {
         if (m_TypeConverter == null)
            {
                m_TypeConverter = new SafetyModeConverter();
            }
            // Same refresh as in the TypeConverter getter, run on each state change that comes
            // from a service event.
            m_TypeConverter.RuntimegroupList = m_SafetyModeService.NotCalledRtgNumbers;
        }

        private bool CanGetSafetyMode()
        {
            var editorScope = m_EditorScopeEvaluator.EvaluateEditorScope(m_Device.ExtractEncapsulatedCoreObject());
            // Any other editor scope value returns false, which the callers turn into Unknown or a
            // skipped query.
            return editorScope == EditorScope.Offline || editorScope == EditorScope.Online || editorScope == EditorScope.Lifelist;
        }
    }
}
