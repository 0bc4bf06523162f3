/*
 * Exposes the F-BaseID read through the failsafe online service as a read-only grid cell shown
 * through an FBaseIdConverter. It subscribes to F-BaseID changes on construction and unsubscribes
 * on Dispose.
 */
using System;
using System.ComponentModel;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Runtimegroup;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// Adapter for binding the online F-BaseID to a grid cell.
    /// </summary>
    internal class OnlineFBaseIdCellAdapter : AbstractFBaseIdCellAdapter
    {
        private FBaseIdConverter m_BaseIdTypeConverter;

        /// <summary>
        /// profiSafeGridLogic is dereferenced in the base call, so it must not be null.
        /// </summary>
        public OnlineFBaseIdCellAdapter(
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
            get { return "OnlineValue"; }
        }

        protected override Type PropertyType
        {
            get { return typeof(int); }
        }

        protected override object PropertyValue
        {
            // Queries the online service anew on every read; nothing is cached.
            get { long fBaseId; FailsafeOnlineService.TryGetFBaseId(out fBaseId); return fBaseId; }

            set
            {
                throw new InvalidOperationException(
                    "No set expected. Online F-BaseID is read from the CPU");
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
