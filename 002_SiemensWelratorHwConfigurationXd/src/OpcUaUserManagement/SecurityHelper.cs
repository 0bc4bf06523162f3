using System;
using System.Security;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.CsiInterop;
using Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement

{
    /// <summary>
    /// Provides the functions for cryptography in relation with user administration.
    /// </summary>
    internal static class SecurityHelper
    {
        /// <summary>
        /// Service Id for PE online Service. Use this Id to get the Istance of pe online Service from DLC Manager
        /// </summary>
        internal const string PeOnlineServiceId = "Siemens.Automation.DomainServices.OnlineService";

        /// <summary>
        /// Calculates the password for user management.
        /// </summary>
        /// <param name="configObject">The Config Object.</param>
        /// <param name="password">The password.</param>
        /// <param name="algorithmVersion">The algorithm version.</param>
        /// <returns>Calculated Hash</returns>
        internal static byte[] CalcuatePasswordForUserManagement(IConfigBase configObject, string password, uint algorithmVersion)
        {
            // The SecureString wrapper is disposed as soon as the digest has been calculated.
            using (SecureString securePassword = SecUtilities.StringToSecureString(password))
            {
                return CalcuatePasswordForUserManagement(configObject, securePassword, algorithmVersion);
            }
        }

        /// <summary>
        /// Calculates the password for user management with secure password.
        /// </summary>
        /// <param name="configObject">The Config Object.</param>
        /// <param name="password">The password.</param>
        /// <param name="algorithmVersion">The algorithm version.</param>
        /// <returns>Calculated hash.</returns>
        internal static byte[] CalcuatePasswordForUserManagement(IConfigBase configObject, SecureString password, uint algorithmVersion)
        {
            // When no encryption context can be built, the result is an empty array instead of
            // null, so callers must check the length.
            byte[] calculatedPassword = new byte[0];

            using (CsiInterop csi = InitializeEncryption(configObject))
            {
                if (csi != null)
                {
                    csi.AlgorithmVersion = algorithmVersion;
                    // AddHash is set to false before the digest is calculated, so the digest is
                    // computed with that setting off.
                    csi.AddHash = false;
                    calculatedPassword = csi.CalculatePasswordDigest(password, null);
                }
            }

            return calculatedPassword;
        }

        /// <summary>
        /// Initialize the encryption
        /// </summary>
        /// <returns>Reference of CsiInterop object if intialization is successfully, otherwise null.</returns>
        private static CsiInterop InitializeEncryption(IConfigBase configObject)
        {
            // With no config object there is no key source, so the caller gets null and returns
            // the empty digest.
            if (configObject == null)
            {
                return null;
            }

            var keyProvider = configObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager.OmsKeyProvider") as IOmsKeyProvider;

            if (keyProvider == null)
            {
                return null;
            }

            byte[] rawOmsKeys;
            // The key always comes from the CPU that the config object belongs to, not from the
            // object itself.
            ICoreObject coreCpu = NavigationUtilities.GetCpu((IConfigObject)configObject).ConfigObject.CoreObject;
            keyProvider.GetCpuKey(coreCpu, OmsKeyType.Encryption, out rawOmsKeys);

            // The CsiInterop is created from the CPU encryption key, so the digest depends on that
            // key and differs from CPU to CPU.
            return new CsiInterop(rawOmsKeys);
        }

        /// <summary>
        /// Checks if PG/PC is in offline mode
        /// </summary>
        /// <returns>true if PG/PC is in offline, otherwise false</returns>
        internal static bool IsModeOffline(IConfigBase configObject)
        {
            // Unlike InitializeEncryption, this method does not check configObject for null.
            IOnlineService PeOnlineService = configObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load(PeOnlineServiceId) as IOnlineService;
            IHwcnCoreObjectCollection CoreObjectCollection = configObject.HwcnBasicsFacade.LinkNavigator.GetObjects(configObject.CoreObject, "LinkNavigator", "GetOnlineTarget");
            // Without an online target or an online service, the station counts as not offline.
            if (CoreObjectCollection != null && CoreObjectCollection.Count > 0 && PeOnlineService != null)
            {
                // Only the first online target is considered.
                var coreObject = CoreObjectCollection[0];
                TargetOnlineState targetState = PeOnlineService.GetOnlineState(coreObject);
                // Verify-target and not-available both count as offline, but a read-only object is
                // never reported as offline.
                return (targetState == TargetOnlineState.VerifyTarget || targetState == TargetOnlineState.NotAvailable) && !configObject.IsReadOnly();
            }

            return false;
        }

        /// <summary>
        /// Wraps a string into SecureString.
        /// </summary>
        /// <param name="stringValue">The string under consideration</param>
        /// <returns>An SecureString object</returns>
        public static SecureString StringToSecureString(string stringValue)
        {
            return SecUtilities.StringToSecureString(stringValue);
        }

    }
}
