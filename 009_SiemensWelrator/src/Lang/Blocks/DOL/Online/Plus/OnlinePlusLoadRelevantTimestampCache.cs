using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Online.Plus;
using Siemens.Welrator.Lang.Online.DOLInternal.Plus;

namespace Siemens.Welrator.Lang.Blocks.DOL.Online.Plus
{
    /// <summary>
    /// This class helps managing loadable changes on an IEC object. 
    /// </summary>
    /// <remarks>
    /// It caches the loadable timestamp of the current IEC object at the time of rediffing/regeneration.
    /// At a later point in time it can be checked if there are new loadable changes on the iecplObject by
    /// calling <see cref="IsValid"/>.
    /// </remarks>
    internal class OnlinePlusLoadRelevantTimestampCache : IOnlinePlusLoadRelevantTimestampCache
    {
        /// <summary>
        /// The key of the expando block attribute that stores the load-relevant timestamp from the
        /// last successful regeneration.
        /// </summary>
        private const string CACHED_EXPANDO_LAST_REGENERATION = "LastRegenerationDateTimeCacheValue";
        private IIECPLObject m_currentIecplObject;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iecplObject"></param>
        internal OnlinePlusLoadRelevantTimestampCache(IIECPLObject iecplObject)
        {
            m_currentIecplObject = iecplObject;
        }

        /// <summary>
        /// Gets the current timestamp object of the current IEC object.
        /// </summary>
        private IIECPLTimeStamps CurrentIecplObjectTimeStamps => m_currentIecplObject.TimeStamps;

        /// <summary>
        /// Gets the current loadable timestamp of the current IEC object.
        /// </summary>
        private DateTime CurrentIecplObjectLoadRelevantTimeStamp => CurrentIecplObjectTimeStamps.LoadRelevantModified;

        /// <summary>
        /// Gets/Sets the cached loadable timestamp of the current IEC object.
        /// </summary>
        private DateTime CachedIecplObjectLoadRelevantTimeStamp
        {
            get
            {
                object cacheValue = m_currentIecplObject.GetExpandoBlockAttribute(CACHED_EXPANDO_LAST_REGENERATION);
                if (cacheValue == null)
                {
                    // A missing value is read as tick 0, which is year 1, and IsValid treats that
                    // as "never regenerated".
                    return new DateTime(0);
                }

                return (DateTime)cacheValue;
            }
            set
            {
                m_currentIecplObject.SetExpandoBlockAttribute(CACHED_EXPANDO_LAST_REGENERATION, value);
            }
        }

        /// <summary>
        /// Returns if the stored regeneration timestamp is valid with respect to the 
        /// current loadable timestamp of the IEC object. 
        /// </summary>
        /// <returns>true if the cache is valid otherwise false </returns>
        public bool IsValid
        {
            get
            {
                // Year 1 means unset or reset, so the cache is invalid even if the object's own
                // timestamp is also the minimum value.
                return (CachedIecplObjectLoadRelevantTimeStamp.Year != 1
                    && CachedIecplObjectLoadRelevantTimeStamp == CurrentIecplObjectLoadRelevantTimeStamp);
            }
        }

        /// <summary>
        /// Resets the IECPL's timestamps.
        /// </summary>
        public void Reset()
        {
            // The default DateTime has year 1, so the next IsValid returns false.
            CachedIecplObjectLoadRelevantTimeStamp = default(DateTime);
        }

        /// <summary>
        /// Stores the underlying IEC object's timestamp, if the method is executed successfully.
        /// </summary>
        /// <param name="regenerate"></param>
        /// <returns>execution result of the regeneration action</returns>
        public bool Set(Func<bool> regenerate)
        {
            bool result = false;

            // Timestamp changes are locked out while regenerate runs, so regeneration itself does
            // not move LoadRelevantModified and invalidate the cache.
            using (CurrentIecplObjectTimeStamps.LockoutChanges())
            {
                // The null check sits inside the lockout, so the lock is entered and then released
                // by the using block before the exception leaves.
                if (regenerate == null) throw new ArgumentNullException(nameof(regenerate));
                result = regenerate.Invoke();
            }

            // Only a successful regeneration stores the timestamp; a false result keeps the
            // previous cached value.
            if (result) CachedIecplObjectLoadRelevantTimeStamp = CurrentIecplObjectLoadRelevantTimeStamp;

            return result;
        }
    }
}
