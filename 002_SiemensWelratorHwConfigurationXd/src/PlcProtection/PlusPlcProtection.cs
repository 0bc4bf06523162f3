/*
 * Reads and writes the protection level and the passwords for a plus PLC through the protection
 * access command handler. The handler acts on the CPU-common element at position 5 under the PLC's
 * core object. The constructor resolves that element, the handler and the UMAC mode once, and
 * every later call works from these cached values. The two mode flags gate which writes are
 * allowed. Reads go through GetProperties. Level and password writes go through
 * SaveProtectionAccessLevel and SaveProtectionAccessPassword.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using Siemens.Welrator.HwConfiguration.ModulesFramework;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PlcProtection
{
    internal class PlusPlcProtection : IPlusPlcProtection
    {
        private readonly ICoreObject m_CpuCommonObject;
        private readonly IProtectionAccessCommandHandler m_ProtectionAccessCommandHandler;
        private readonly UmacMode m_UmacMode;
        private const int m_CpuCommonPosition = 5;
        
        /// <summary>
        /// Holds true when the mode is anything other than NotSupported.
        /// </summary>
        private readonly bool m_IsUmacModeNotSupported;
        /// <summary>
        /// Holds true when the mode is anything other than UmacEnabled_AccessControlViaAccessLevel.
        /// </summary>
        private readonly bool m_IsUmacModeEnabledWithAccessControlViaAccessLevel;
        private readonly IConfigObject m_CpuCommonConfigObject;
        private const string c_FailsafePropertyAdapter = "IsFailSafe";

        internal PlusPlcProtection(IConfigObject plusPlc)
        {
            if (plusPlc == null)
            {
                throw new ArgumentNullException(nameof(plusPlc));
            }

            // The constructor expects the position-5 element to exist and its context to be an
            // IDlc. If either is not so, the next line dereferences null and throws.
            m_CpuCommonObject = GetCpuCommon(plusPlc.ConfigObject.CoreObject);
            IResolver businessLogicDlcResolver = (m_CpuCommonObject.Context as IDlc).WorkingContext.DlcResolver;

            m_ProtectionAccessCommandHandler = businessLogicDlcResolver.Get<IProtectionAccessCommandHandler>();
            
            m_CpuCommonConfigObject = m_CpuCommonObject.GetConfigObject();
            // The mode is captured once here, so a mode change after construction is not seen by
            // this instance.
            m_UmacMode = businessLogicDlcResolver.Get<IHwcnUmacModeProviderFactory>().Create(m_CpuCommonConfigObject).UmacMode;
            m_IsUmacModeNotSupported = !(m_UmacMode == UmacMode.NotSupported);
            m_IsUmacModeEnabledWithAccessControlViaAccessLevel = !(m_UmacMode == UmacMode.UmacEnabled_AccessControlViaAccessLevel);
        }

        PlusProtectionAccessLevel IPlusPlcProtection.AccessLevel
        {
            get
            {
                return GetProtectionLevel();
            }

            set
            {
                SetProtectionLevel(value);
            }
        }

        bool IPlusPlcProtection.SetPassword(PlusProtectionAccessLevel protectionLevel, SecureString password)
        {
            // A password can be set only when the mode is NotSupported or
            // UmacEnabled_AccessControlViaAccessLevel, because any other mode makes both flags
            // true.
            if (m_IsUmacModeNotSupported && m_IsUmacModeEnabledWithAccessControlViaAccessLevel)
            {
                throw new InvalidOperationException("Protection Access level password can not be set");
            }

            return m_ProtectionAccessCommandHandler.SaveProtectionAccessPassword(m_CpuCommonObject, protectionLevel, password);
        }

        bool IPlusPlcProtection.IsPlcProtected()
        {
            // Only these four modes are evaluated in detail; every other mode falls through and
            // reports the PLC as protected.
            if (m_UmacMode == UmacMode.UmacEnabled_AccessControlViaAccessLevel || m_UmacMode == UmacMode.NotSupported ||
                m_UmacMode == UmacMode.UmacEnabled_RuntimeAccess ||
                m_UmacMode == UmacMode.UmacEnabled_FeatureActivationAccessViaPassword)
            {
                var accessLevel = GetProtectionLevel();
                bool failSafeStatus = IsFailSafe();
                // The default of 0 means a failed or missing read counts as an unconfirmed
                // password.
                var isPasswordConfirmationValid = m_CpuCommonConfigObject.AttributeAccess
                                                       .GetAnyAttribute<int>("PasswordConfirmationValid1",
                                                           new AttributeAccessCode(),
                                                           0) == 1;

                // For a non-fail-safe CPU, FullAccess returns true and any other level returns the
                // confirmation flag. For a fail-safe CPU, NoAccess returns true and any other
                // level returns the confirmation flag.
                if (!failSafeStatus)
                {
                    if (accessLevel == PlusProtectionAccessLevel.FullAccess)
                    {
                        return true;
                    }

                    return isPasswordConfirmationValid;
                }

                if (accessLevel == PlusProtectionAccessLevel.NoAccess)
                {
                    return true;
                }

                return isPasswordConfirmationValid;
            }

            return true;
        }

        private void SetProtectionLevel(object value)
        {
            // The level can be set only when the mode is NotSupported.
            if (m_IsUmacModeNotSupported)
            {
                throw new InvalidOperationException("Protection Access level can not be set");
            }

            // The value arrives boxed from the property setter. This cast unboxes it, so a value
            // that is not this enum would throw InvalidCastException.
            PlusProtectionAccessLevel accessLevel = (PlusProtectionAccessLevel) value;
            if (accessLevel == PlusProtectionAccessLevel.None)
            {
                throw new InvalidOperationException("None(0) is not the valid Access Level");
            }

            m_ProtectionAccessCommandHandler.SaveProtectionAccessLevel(m_CpuCommonObject, accessLevel);
        }

        private PlusProtectionAccessLevel GetProtectionLevel()
        {
            return GetAccessLevel();
        }

        private PlusProtectionAccessLevel GetAccessLevel()
        {
            var propertyNamesList = new List<string>() { "ProtectionLevel" };
            // The property container is fetched fresh on each call, so the level always reflects
            // the handler's current view and not a cached one.
            return (PlusProtectionAccessLevel)Convert.ToUInt32(m_ProtectionAccessCommandHandler.GetProperties(m_CpuCommonObject
                                                                   , propertyNamesList)["ProtectionLevel"]
                                                               .PropertyValue);
        }

        private ICoreObject GetCpuCommon(ICoreObject plcCoreObject)
        {
            return plcCoreObject.GetElementByPositionNumber(m_CpuCommonPosition);
        }

        private bool IsFailSafe()
        {
            var propertyNameList = new List<string>() { "ProtectionLevel", c_FailsafePropertyAdapter };
            // Of the two properties requested, only the fail-safe flag is converted and returned.
            return (Convert.ToBoolean(m_ProtectionAccessCommandHandler.GetProperties(m_CpuCommonObject
                                                , propertyNameList)[c_FailsafePropertyAdapter]
                                            .PropertyValue));
        }

    }
}
