/*
 * Base for read-only grid cells that must refresh when the grid logic reports a base-ID change or
 * the offline F-CPU's safety system version changes. Derived adapters attach with
 * SubscribeBaseIdChangedEvent and SubscribeOnlineDataChangedEvent and detach with the matching
 * Unsubscribe methods. Both private handlers only call FirePropertyChanged, so the bound cell
 * reads its value again. The grid logic given to the constructor is the shared source for both
 * events.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    internal abstract class AbstractFBaseIdCellAdapter : BaseAdapter
    {

        public virtual IProfiSafeGridLogic ProfiSafeGridLogic { get; }

        protected AbstractFBaseIdCellAdapter(IProfiSafeGridLogic profiSafeGridLogic, IFailsafeOnlineService failsafeOnlineService, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider)
            :base(failsafeOnlineService, onlineEventProvider)
        {
            ProfiSafeGridLogic = profiSafeGridLogic;
        }

        protected override bool ReadOnly
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Wraps the base class registration so derived adapters decide when online data changes
        /// are followed; pair each call with UnsubscribeOnlineDataChangedEvent.
        /// </summary>
        protected void SubscribeOnlineDataChangedEvent()
        {
            RegisterOnlineDataChangedEvent();
        }

        protected void UnsubscribeOnlineDataChangedEvent()
        {
            UnregisterOnlineDataChangedEvent();
        }

        protected void SubscribeBaseIdChangedEvent()
        {
            ProfiSafeGridLogic.BaseIdChanged += BaseIdChanged;
            // The version event lives on the offline F-CPU's program settings; without an offline
            // F-CPU or settings, only the base-ID handler is attached.
            IFProgramSettings fProgramSettings = ProfiSafeGridLogic.OfflineFCpu?.FProgramSettings;
            if (fProgramSettings != null)
            {
                fProgramSettings.SafetySystemVersionChanged += SafteySystemVersionChanged;
            }
        }

        protected void UnsubscribeBaseIdChangedEvent()
        {
            ProfiSafeGridLogic.BaseIdChanged -= BaseIdChanged;
            // Reads the settings only when HasFProgramSettings is true, so detaching skips the
            // version handler for a CPU that reports no settings.
            var fProgramSettings = ProfiSafeGridLogic?.OfflineFCpu is { } fCpu && fCpu.HasFProgramSettings ? fCpu.FProgramSettings : null;
            if (fProgramSettings != null)
            {
                fProgramSettings.SafetySystemVersionChanged -= SafteySystemVersionChanged;
            }
        }

        /// <summary>
        /// Both handlers ignore their arguments; any change simply triggers a re-read of the cell.
        /// </summary>
        private void BaseIdChanged(object sender, FailsafeBaseIdEventArgs e)
        {
            FirePropertyChanged();
        }

        private void SafteySystemVersionChanged(object sender, EventArgs e)
        {
            FirePropertyChanged();
        }

    }
}
