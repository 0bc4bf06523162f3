/*
 * Base class for reading the F-program password from a device with the online service cache in
 * front. GetFProgramPasswordFromDevice returns a cached password when allowed, returns null when
 * the PLC is offline, and otherwise asks the derived class through GetOnlinePassword and stores
 * the result in the cache, replacing any previous entry. DeviceHasFProgramPassword and
 * TryGetFProgramPasswordFromDevice build on it and treat a null, empty or all-zero password as no
 * password. The cache passed in must also implement IOnlineServiceCacheModifier, because the write
 * casts to it.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Tia.OnlineService.Caching;

namespace Siemens.Welrator.Safety.Tia.OnlineService.PasswordUtilities
{
    internal abstract class FOnlinePasswordUtilitiesBase : IFOnlinePasswordUtilities
    {
        private bool m_Disposed;

        protected IFailsafeOnlineService FailsafeOnlineService { get; }
        protected IPasswordManager PasswordManager { get; }
        private readonly IOnlineServiceCacheBase m_OnlineServiceCache;

        public bool DeviceHasFProgramPassword(bool useCacheIfPossible = true)
        {
            var passwordFromDevice = GetFProgramPasswordFromDevice(useCacheIfPossible);
            return CheckHasOnlinePassword(passwordFromDevice);
        }

        public IPassword GetFProgramPasswordFromDevice(bool useCacheIfPossible = true)
        {
            // The cache is used only when the caller allows it and an entry for the online
            // password exists under the PLC attributes.
            if (useCacheIfPossible &&
                m_OnlineServiceCache.IsValueInCache(AttributesFilter.PlcAttributes,
                                                    OnlineServiceCacheAttributes.OnlinePassword))
            {
                return
                    m_OnlineServiceCache.GetOnlineAttribute<IPassword>(AttributesFilter.PlcAttributes,
                                                                       OnlineServiceCacheAttributes.OnlinePassword,
                                                                       true);
            }

            // An offline PLC yields null without reading or writing the cache, so any earlier
            // cache entry stays as it was.
            if (FailsafeOnlineService.IsAssociatedPlcOnline == false)
                return null;

            // The cache flag is forwarded to the derived reader. Whatever it returns, null
            // included, is then written to the cache, replacing an existing entry.
            var fProgramPasswordFromDevice = GetOnlinePassword(useCacheIfPossible);

            ((IOnlineServiceCacheModifier) m_OnlineServiceCache).SetOnlineAttributeAndReplaceIfExists(AttributesFilter.PlcAttributes,
                                                                      OnlineServiceCacheAttributes.OnlinePassword,
                                                                      fProgramPasswordFromDevice);

            return fProgramPasswordFromDevice;
        }

        public bool TryGetFProgramPasswordFromDevice(out IPassword fProgramPasswordFromDevice, bool useCacheIfPossible = true)
        {
            // The out value is set even when false is returned. For example, an all-zero password
            // is handed back along with false.
            fProgramPasswordFromDevice = GetFProgramPasswordFromDevice(useCacheIfPossible);
            return CheckHasOnlinePassword(fProgramPasswordFromDevice);
        }

        /// <summary>
        /// All three dependencies are required. A null for any of them throws ArgumentNullException
        /// before any state is set.
        /// </summary>
        protected FOnlinePasswordUtilitiesBase(IFailsafeOnlineService failsafeOnlineService, IOnlineServiceCacheBase onlineServiceCache, IPasswordManager failsafePasswordManager)
        {
            if (failsafeOnlineService == null)
                throw new ArgumentNullException("failsafeOnlineService");
            if (onlineServiceCache == null)
                throw new ArgumentNullException("onlineServiceCache");
            if (failsafePasswordManager == null)
                throw new ArgumentNullException("failsafePasswordManager");

            FailsafeOnlineService = failsafeOnlineService;
            m_OnlineServiceCache = onlineServiceCache;
            PasswordManager = failsafePasswordManager;
        }

        /// <summary>
        /// Supplies the actual device read. It is reached only when the PLC is online and no usable
        /// cache entry was found.
        /// </summary>
        protected abstract IPassword GetOnlinePassword(bool useCacheIfPossible);

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (m_Disposed)
                return;
            // Dispose always passes true, so after the first call the flag is set and later calls
            // return at once.
            m_Disposed = disposing;
        }

        private bool CheckHasOnlinePassword(IPassword fProgramPasswordFromDevice)
        {
            var passwordBytes = fProgramPasswordFromDevice?.ToByteArray();

            if (passwordBytes == null || passwordBytes.Length == 0)
                return false;

            // A password counts only if at least one byte is non-zero. For example, {0,0,0} gives
            // false and {0,5} gives true, while a null password or a null or empty byte array has
            // already returned false.
            return passwordBytes.Any(pwd => pwd != 0);
        }
    }
}
