/*
 * Drives a status icon that shows how the fail-safe program on a controller compares with its
 * online copy. A cached compare state is reset to NotConfigured when a signature, online-data or
 * multi-ES change event arrives. The next read of the property then requests a throttled refresh,
 * which fetches online data asynchronously, asks the compare service for the result, stores it
 * with a matching tooltip and re-fires the property. A separately tracked online state gates this:
 * results are fetched only while it is PnvOnline, and online-state updates re-read it and fire a
 * change when it differs.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Util;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.OnlineTreeService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Throttler;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FailsafeCompareService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.UI.DataBinding;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Siemens.Welrator.Safety.UI
{
    internal class SafetyStatusIconAdapter : BaseAdapter, IOnlineStateChangedObserver
    {
        private readonly IThrottledUpdater m_ThrottledUpdater;
        /// <summary>
        /// Cached comparison result. Both the PropertyValue getter and the event handlers write it,
        /// and StatusIconTypeConverter turns it into an image.
        /// </summary>
        private OnlineCompareState m_OnlineCompareState = OnlineCompareState.NotDetected;
        private readonly IFCpu m_FCpu;
        private IFailsafeCompareService FailsafeCompareService { get; }

        private IDictionary<OnlineCompareState, MultiLanguageString> m_ToolTipDictionary;
        private MultiLanguageString m_ToolTipText;
        private OnlineCompareState OnlineCompareState
        {
            get
            {
                // With no online connection the state is forced to NotDetected, which maps to no
                // icon.
                if (this.SafetyPnvStates == SafetyPnvStates.NoPnv)
                {
                    m_OnlineCompareState = OnlineCompareState.NotDetected;
                   
                    return m_OnlineCompareState;
                }
            
                // While the controller is going online, the state is NotConfigured, so the
                // unknown-status icon shows without starting a fetch.
                if (this.SafetyPnvStates == SafetyPnvStates.PnvGoingOnline)
                {
                    m_OnlineCompareState = OnlineCompareState.NotConfigured;
                    
                    return m_OnlineCompareState;
                }

                // When online with a reset state, this schedules a throttled fetch but still
                // returns NotConfigured now. The real result arrives later through
                // UpdatePropertyValue, which fires a change so this getter runs again. For
                // example, after a signature change a read returns NotConfigured; the fetch then
                // stores NonEqual, and the next read returns NonEqual.
                if (CheckIfUpdateIsNecessary())
                {
                    UpdateDataThrottledFromOnline();
                }

                return m_OnlineCompareState;
            }
        }

        private SafetyPnvStates CurrentSafetyPnvState
        {
            get { return OnlineStateChangedProvider.GetSafetyPnvOnlineState(m_FCpu); }
        }

        /// <summary>
        /// Last observed online state; UpdateOnlineState compares fresh values against it to decide
        /// whether to fire a change.
        /// </summary>
        private SafetyPnvStates SafetyPnvStates { get; set; }

        public SafetyStatusIconAdapter(ISynchronizeInvoke synchronizeInvoke, IFCpu fCpu, IFailsafeCompareService failsafeCompareService, IHfCapableOnlineStateChangeProvider hfCapableOnlineStateChangeProvider, IConsistencyCheckService consistencyCheckService, IFailsafeOnlineService failsafeOnlineService, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider)
            : base(onlineEventProvider, hfCapableOnlineStateChangeProvider, failsafeOnlineService)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            if (failsafeCompareService == null)
            {
                throw new ArgumentNullException(nameof(failsafeCompareService));
            }

            if (consistencyCheckService == null)
            {
                throw new ArgumentNullException(nameof(consistencyCheckService));
            }

            if (synchronizeInvoke == null)
            {
                throw new ArgumentNullException(nameof(synchronizeInvoke));
            }

            // Hands UpdateDataFromOnline to the throttled updater together with the synchronizing
            // invoker, so the getter never fetches directly.
            m_ThrottledUpdater = new ThrottledUpdater(synchronizeInvoke, UpdateDataFromOnline);
            m_FCpu = fCpu;
            FailsafeCompareService = failsafeCompareService;
            // m_FCpu must be assigned first because CurrentSafetyPnvState reads it.
            this.SafetyPnvStates = CurrentSafetyPnvState;
            RegisterMultiEsChangeAndFailsafeDataChangeEventForAsyn();
            RegisterFProgramChangedEvent(consistencyCheckService, m_FCpu);
            InitializeToolTips();
        }

        private void InitializeToolTips()
        {
            m_ToolTipDictionary = new Dictionary<OnlineCompareState, MultiLanguageString>();
            m_ToolTipDictionary.Add(OnlineCompareState.NotConfigured, new MultiLanguageString("TooltipStatusUnknown", typeof(FailsafeGeneralLeaf)));
            m_ToolTipDictionary.Add(OnlineCompareState.NotDetected, new MultiLanguageString("TooltipStatusUnknown", typeof(FailsafeGeneralLeaf)));
            m_ToolTipDictionary.Add(OnlineCompareState.Equal, new MultiLanguageString("TooltipStatusEqual", typeof(FailsafeGeneralLeaf))); 
            m_ToolTipDictionary.Add(OnlineCompareState.DifferencesBelow, new MultiLanguageString("TooltipStatusDifferencesBelow", typeof(FailsafeGeneralLeaf)));
            m_ToolTipDictionary.Add(OnlineCompareState.NonEqual, new MultiLanguageString("TooltipStatusNotEqual", typeof(FailsafeGeneralLeaf)));
            m_ToolTipDictionary.Add(OnlineCompareState.Unequal2, new MultiLanguageString("TooltipStatusNotEqual", typeof(FailsafeGeneralLeaf)));
            m_ToolTipDictionary.Add(OnlineCompareState.Unspecified, new MultiLanguageString("TooltipStatusNotEqual", typeof(FailsafeGeneralLeaf)));
            // Until the first fetch, the tooltip is the unknown-status text.
            m_ToolTipText = m_ToolTipDictionary[OnlineCompareState.NotDetected];
        }

        private void RegisterMultiEsChangeAndFailsafeDataChangeEventForAsyn()
        {
            FailsafeOnlineService.FailsafeOnlineDataChanged += OnFailsafeOnlineDataChanged;
            var offlineController = FailsafeOnlineService.OfflineControllerTarget;
            // The multi-ES subscription uses the offline controller target, and Dispose
            // unsubscribes with the same target and callback.
            m_OnlineEventProvider(offlineController).SubscribeMultiESChangeEvent(offlineController, MultiEsChangedCallBackAsync);
        }

        private void MultiEsChangedCallBackAsync(OnlineValueChanged valueChange)
        {
            // Only changes flagged as online data invalidate the cached result; other flags are
            // ignored.
            if (valueChange.HasFlag(OnlineValueChanged.OnlineDataChanged))
            {
                ResetOnlineCompareState();
            }
        }

        protected override string PropertyName
        {
            get { return "StatusIcon"; }
        }

        protected override Type PropertyType
        {
            get { return typeof (ImageResource); }
        }

        protected override TypeConverter TypeConverter
        {
            get { return new StatusIconTypeConverter(); }
        }

        protected override object PropertyValue
        {
            get
            {
                // Returns the enum, not an image. The TypeConverter maps it to an icon, and each
                // access to TypeConverter creates a new converter.
                return OnlineCompareState;
            }
            set
            {
                throw new ReadOnlyException("This adapter is a readonly adapter.");
            }
        }

        protected override bool ReadOnly
        {
            get { return true; }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Teardown mirrors construction: the cached state is cleared and each
                    // subscription made in the constructor is removed, and the base dispose runs
                    // even if one of these steps throws.
                    m_OnlineCompareState = OnlineCompareState.NotDetected;
                    UnregisterOnlineDataChangedEvent();
                    var offlineController = FailsafeOnlineService.OfflineControllerTarget;
                    m_OnlineEventProvider(offlineController).UnSubscribeMultiESChangeEvent(offlineController, MultiEsChangedCallBackAsync);
                    UnregisterFProgramChangedEvent();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        public void OnlineStateUpdate(IList<ICoreObject> targetList)
        {
            if (targetList == null)
            {
                throw new ArgumentNullException(nameof(targetList));
            }

            if (!m_FCpu.IsValid)
            {
                return;
            }

            foreach (var target in targetList)
            {
                // Acts only when a reported target is one of this controller's offline targets.
                // The first match re-reads the online state and ends the loop, so later matches
                // are skipped.
                if (OnlineStateChangedProvider.GetOfflineTargets(m_FCpu).Any(a => target.Equals(a)))
                {
                    UpdateOnlineState(CurrentSafetyPnvState);
                    return;
                }
            }
        }


        protected override void OnSignatureChanged(object sender, FailsafeSignatureEventArgs e)
        {
            ResetOnlineCompareState();
        }

        protected override void OnFailsafeOnlineDataChanged(object sender, OnlineDataChangedStatusEventArgs e)
        {
            ResetOnlineCompareState();
        }
        protected override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            errorInfo.ErrorState = ErrorState.None;
            // The tooltip is the text chosen by the last fetch, not anything derived from
            // inputValue, and validation always succeeds.
            errorInfo.ErrorDescription = m_ToolTipText.ToString();

            return true;
        }


        private void UpdateOnlineState(SafetyPnvStates newSafetyPnvState)
        {
            // Fires only on an actual change, so repeated updates with the same state stay silent.
            if (this.SafetyPnvStates != newSafetyPnvState)
            {
                this.SafetyPnvStates = newSafetyPnvState;
                FirePropertyChanged();
            }
        }

        private void ResetOnlineCompareState()
        {
            // Resetting to NotConfigured makes the next property read request a fresh fetch. The
            // reset happens only while online and not already reset, which avoids redundant change
            // notifications.
            if (CheckIfResetAfapterStateIsNecessary())
            {
                m_OnlineCompareState = OnlineCompareState.NotConfigured;
                FirePropertyChanged();
            }
        }

        private bool CheckIfResetAfapterStateIsNecessary()
        {
            return this.SafetyPnvStates == SafetyPnvStates.PnvOnline && m_OnlineCompareState != OnlineCompareState.NotConfigured;
        }

        private bool CheckIfUpdateIsNecessary()
        {
            return this.SafetyPnvStates == SafetyPnvStates.PnvOnline && m_OnlineCompareState == OnlineCompareState.NotConfigured;
        }

        private void UpdateDataThrottledFromOnline()
        {
            m_ThrottledUpdater.UpdateThrottled();
        }

        private void UpdateDataFromOnline()
        {
            // The condition is checked again because the state may have changed between the
            // throttled request and its execution, for example if the controller went offline.
            if (CheckIfUpdateIsNecessary())
            {
                FailsafeOnlineService.BeginGetDataAsync(UpdatePropertyValue);
            }
        }

        private void UpdatePropertyValue()
        {
            m_OnlineCompareState = FailsafeCompareService.GetSafetyProgramComparisonResult(m_FCpu);
            // A result with no tooltip entry falls back to the unknown-status text.
            if (!m_ToolTipDictionary.TryGetValue(m_OnlineCompareState, out m_ToolTipText))
            {
                m_ToolTipText = m_ToolTipDictionary[OnlineCompareState.NotDetected];
            }
            FirePropertyChanged();
        }
    }
}
