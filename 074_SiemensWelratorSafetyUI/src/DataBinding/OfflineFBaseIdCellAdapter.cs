/*
 * Exposes the offline F-BaseID, taken from the grid logic on every read, as a read-only grid cell
 * shown through an FBaseIdConverter. It subscribes to F-BaseID changes on construction and
 * unsubscribes when disposed.
 */
using System;
using System.ComponentModel;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Runtimegroup;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// Adapter for binding the offline F-BaseID to a grid cell.
    /// </summary>
    internal class OfflineFBaseIdCellAdapter : AbstractFBaseIdCellAdapter
    {
        private FBaseIdConverter m_BaseIdTypeConverter;

        /// <summary>
        /// profiSafeGridLogic is dereferenced in the base call, so it must not be null.
        /// </summary>
        public OfflineFBaseIdCellAdapter(
            IProfiSafeGridLogic profiSafeGridLogic,
            Func<Automation.ObjectFrame.ICoreObject, IOnlineEventProvider> onlineEventProvider)
            : base(
                profiSafeGridLogic,
                profiSafeGridLogic.FailsafeOnlineService,
                onlineEventProvider)
        {
            SubscribeBaseIdChangedEvent();
        }

        protected override string PropertyName
        {
            get { return "OfflineValue"; }
        }

        protected override Type PropertyType
        {
            get { return typeof(int); }
        }

        protected override object PropertyValue
        {
            get { return ProfiSafeGridLogic.GetOfflineFBaseId(); }

            set
            {
                throw new InvalidOperationException(
                    "No set expected. Offline F-BaseID is read from the CPU");
            }
        }

        protected override TypeConverter TypeConverter
        {
            get
            {
                // The converter is created on first use, and the same instance is returned
                // afterwards; this creation is not synchronized between threads.
                return m_BaseIdTypeConverter ?? (m_BaseIdTypeConverter = new FBaseIdConverter());
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The try/finally ensures base.Dispose runs even if the unsubscribe throws.
            try
            {
                if (disposing)
                {
                    UnsubscribeBaseIdChangedEvent();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
