/*
 * Reads and writes the four account-locking settings of one configured object through its
 * attribute access, and derives two outputs from them: a big-endian blob and input for a running
 * SHA-1 hash. The interface properties forward to private getters and setters that each touch one
 * named attribute. Both outputs read the attributes afresh on every call, so nothing is cached.
 * When locking is disabled, the three numeric settings are left out of the hash and written as
 * zeros into the blob, whatever they hold.
 */
using System;
using System.IO;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using System.Security.Cryptography;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime.DomainLogic
{
    internal class AccountLockingAtRuntimeRole : IAccountLockingAtRuntimeRole, IParamIdentGenerator
    {
        private readonly IAttributeAccess m_attributeAccess;

        internal AccountLockingAtRuntimeRole(IAttributeAccess attributeAccess)
        {
            m_attributeAccess = attributeAccess;
        }

        bool IAccountLockingAtRuntimeRole.IsLockUserAccountAtRunTimeSupported
        {
            get { return IsLockUserAccountAtRunTimeSupported(); }
        }
        byte[] IAccountLockingAtRuntimeRole.GetBruteForceProtection()
        {
            return GetBruteForceProtection();
        }

        bool IAccountLockingAtRuntimeRole.EnableLockUserAccountAtRunTime
        {
            get { return GetEnableAccountLockingState(); }
            set { SetEnableAccountLockingState(value); }
        }

        uint IAccountLockingAtRuntimeRole.AccountLockedFor
        {
            get { return GetAccountLockForTime(); }
            set { SetAccountLockForTime(value); }
        }

        uint IAccountLockingAtRuntimeRole.NoOfFailedLoginAttempts
        {
            get { return GetNoOfFailedLoginAttempts(); }
            set { SetNoOfFailedLoginAttempts(value); }
        }

        uint IAccountLockingAtRuntimeRole.TimeBetweenFailedLoginAttempts
        {
            get { return GetTimeBetweenFailedLoginAttempts(); }
            set { SetTimeBetweenFailedLoginAttempts(value); }
        }


        /// <summary>
        /// Support needs two things at once: the feature support created for this attribute access
        /// must report account locking, and the EnableLockUserAccountAtRunTime attribute must be
        /// readable, as the access code tells. m_attributeAccess must also be an IConfigObject, or
        /// the cast throws.
        /// </summary>
        private bool IsLockUserAccountAtRunTimeSupported()
        {
            var cpuAbstractAccess = new AttributeAccessCode();
            // The value read here is discarded; the call is made only so that cpuAbstractAccess
            // records whether the attribute can be read.
            m_attributeAccess.GetAnyAttribute<bool>("EnableLockUserAccountAtRunTime", cpuAbstractAccess, false);

            IWorkingContext workingContext =
          ((IConfigObject)m_attributeAccess).ConfigObject.HwcnBasicsFacade.WorkingContext;
            return workingContext.DlcResolver.Get<IHwSecurityFeatureSupportFactory>()
                            .Create(m_attributeAccess)
                             .IsSupported(BusinessLogic.Constants.AttributeValues.HwSecurityFeatures.AccountLockingAtRuntime) && cpuAbstractAccess.IsOkay;
        }

        private bool GetEnableAccountLockingState()
        {
            return m_attributeAccess.GetAnyAttribute("EnableLockUserAccountAtRunTime", new AttributeAccessCode(), false);
        }

        /// <summary>
        /// Unlike the numeric setters, this one writes even when the value is unchanged.
        /// </summary>
        private void SetEnableAccountLockingState(bool value)
        {
            m_attributeAccess.SetAnyAttribute("EnableLockUserAccountAtRunTime", value);
        }
        private uint GetNoOfFailedLoginAttempts()
        {
            return m_attributeAccess.GetAnyAttribute("NoOfFailedLoginAttempts", new AttributeAccessCode(), 0u);
        }
        private void SetNoOfFailedLoginAttempts(uint value)
        {
            // Writing only on change means that setting the value the attribute already holds
            // leaves it untouched; the same check guards the other two numeric setters.
            if (value != GetNoOfFailedLoginAttempts())
            {
                m_attributeAccess.SetAnyAttribute("NoOfFailedLoginAttempts", value);
            }
        }

        private uint GetAccountLockForTime()
        {
            return m_attributeAccess.GetAnyAttribute("AccountLockedFor", new AttributeAccessCode(), 0u);
        }
        private void SetAccountLockForTime(uint value)
        {
            if (value != GetAccountLockForTime())
            {
                m_attributeAccess.SetAnyAttribute("AccountLockedFor", value);
            }
        }

        private uint GetTimeBetweenFailedLoginAttempts()
        {
            return m_attributeAccess.GetAnyAttribute("TimeBetweenFailedLoginAttempts", new AttributeAccessCode(), 0u);
        }
        private void SetTimeBetweenFailedLoginAttempts(uint value)
        {
            if (value != GetTimeBetweenFailedLoginAttempts())
            {
                m_attributeAccess.SetAnyAttribute("TimeBetweenFailedLoginAttempts", value);
            }
        }

        // Calculate bruteforce protection blob from configured values which would be stored in configfile as part of [ParamIdent]
        private byte[] GetBruteForceProtection()
        {

            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(memoryStream))
                {
                    // Layout, big-endian: a short 1, a short 0, then three ints holding failed
                    // attempts, seconds between failed attempts and seconds locked. This int order
                    // differs from the order used in Generate.
                    var blobCreator = new BlobCreator {BigEndian = true};
                    blobCreator.SerializeShort(1);
                    blobCreator.SerializeShort(0); // bruteforceprotection is enabled during project compile, as this is not stored in project it is always 0
                    if (GetEnableAccountLockingState())
                    {
                        // Example: 3 attempts, 5 minutes between attempts and 10 minutes locked
                        // give the ints 3, 300 and 600. The uint settings are cast to int before
                        // they are written or converted.
                        blobCreator.SerializeInt((int)GetNoOfFailedLoginAttempts());
                        blobCreator.SerializeInt(CalculateMinuitsToSeconds((int)GetTimeBetweenFailedLoginAttempts()));
                        blobCreator.SerializeInt(CalculateMinuitsToSeconds((int)GetAccountLockForTime()));
                    }
                    else
                    {
                        // With locking disabled the stored numbers are ignored and all three ints
                        // are 0, since 0 minutes converts to 0 seconds.
                        blobCreator.SerializeInt(0);
                        blobCreator.SerializeInt(CalculateMinuitsToSeconds(0));
                        blobCreator.SerializeInt(CalculateMinuitsToSeconds(0));
                    }
                    writer.Write(blobCreator.ToByteArray());
                    writer.Close();
                }

                // ToArray still works after the writer has closed the stream, so the bytes written
                // above are returned.
                return memoryStream.ToArray();
            }

        }

        /// <summary>
        /// Multiplies minutes by 60, so 5 gives 300. Convert.ToInt32 throws OverflowException once
        /// the seconds pass int.MaxValue, which happens above 35,791,394 minutes.
        /// </summary>
        private int CalculateMinuitsToSeconds(int mins)
        {
            return Convert.ToInt32(TimeSpan.FromMinutes(mins).TotalSeconds);
        }

        void IParamIdentGenerator.Generate(SHA1CryptoServiceProvider sHA1CryptoServiceProvider)
        {
            // The enable flag is always hashed, as the single byte BitConverter gives for a bool.
            // The three uint settings follow, four bytes each in machine byte order, only when
            // locking is enabled.
            var enable = GetEnableAccountLockingState();
            var transitBytes = BitConverter.GetBytes(enable);
            sHA1CryptoServiceProvider.TransformBlock(transitBytes, 0, transitBytes.Length, null, 0);
            if (enable)
            {
                var accountLockedForTime = BitConverter.GetBytes(GetAccountLockForTime());
                var failedLoginAttempts = BitConverter.GetBytes(GetNoOfFailedLoginAttempts());
                var timeBetweenFailedLogInAttempt = BitConverter.GetBytes(GetTimeBetweenFailedLoginAttempts());
                // The order is lock time, failed attempts, then time between attempts; changing it
                // changes the digest for the same settings. TransformBlock gets no output buffer,
                // so it only feeds the hash.
                sHA1CryptoServiceProvider.TransformBlock(accountLockedForTime, 0, accountLockedForTime.Length, null, 0);
                sHA1CryptoServiceProvider.TransformBlock(failedLoginAttempts, 0, failedLoginAttempts.Length, null, 0);
                sHA1CryptoServiceProvider.TransformBlock(timeBetweenFailedLogInAttempt, 0, timeBetweenFailedLogInAttempt.Length, null, 0);
            }
           
        }
    }
}
