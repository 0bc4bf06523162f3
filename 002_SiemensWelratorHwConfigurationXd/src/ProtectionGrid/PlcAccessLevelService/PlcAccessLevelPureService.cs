/*
 * Serves access-level requests for a PLC's CPU common object: get and set the level, and reset or
 * set a password. Failures are reported as ConfigOpennessUserException with the
 * "PlcAccessLevelProviderFeedback" key. The constructor locates the common object through
 * ProtectionGridHelper. It reads ProtectionLevel and IsFailSafe once into a property container,
 * and every method takes its values from that container. It then determines the UMAC mode from the
 * CPU-common element at position 5. That element sits under the rack's CPU for a station manager,
 * and under the given object otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI;
using Siemens.Welrator.HwConfiguration.ModulesFramework;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.PlcProtection;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.PlcAccessLevelService
{
    internal class PlcAccessLevelPureService : VelvoTroAccessLevelService
    {
        private ICoreObject m_CoreObject;
        private IConfigBase m_ConfigObject;
        private IConfigObject m_CpuCommonObject;
        private IProtectionAccessCommandHandler m_ProtectionAccessCommandHandler;
        private Siemens.Automation.Basics.DataBinding.IPropertyContainer m_ProtectionAccessContainer;
        private UmacMode m_UmacMode;
        /// <summary>
        /// Holds true only when a CPU-common element was found and its mode is not NotSupported.
        /// When no element is found, m_UmacMode keeps its default value.
        /// </summary>
        private bool m_IsUmacModeSupported;
        private ICoreObject m_CpuCommon;

        internal PlcAccessLevelPureService(ICoreObject coreObject)
        {
            m_CoreObject = coreObject ?? throw new ArgumentNullException("coreObject");
            m_ConfigObject = coreObject.GetConfigObject();
            m_CpuCommonObject = ProtectionGridHelper.GetCommonObject(m_ConfigObject);
            m_ProtectionAccessCommandHandler = m_ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IProtectionAccessCommandHandler>();
            var propertyNameList = new List<string>() { "ProtectionLevel", "IsFailSafe" };
            m_ProtectionAccessContainer = m_ProtectionAccessCommandHandler.GetProperties(m_CpuCommonObject.ConfigObject.CoreObject, propertyNameList);
            // This call must stay last, because it also assigns m_CpuCommon and m_UmacMode.
            m_IsUmacModeSupported = IsUmacSupported();
        }

        int VelvoTroAccessLevelService.GetPlcProtectionAccessLevel()
        {
            return Convert.ToInt32(m_ProtectionAccessContainer["ProtectionLevel"].PropertyValue, CultureInfo.CurrentCulture);
        }

        bool VelvoTroAccessLevelService.SetPlcProtectionAccessLevel(int protectionLevel)
        {
            // Any supported UMAC mode blocks level changes. The password methods block only some
            // modes.
            if (m_IsUmacModeSupported)
            {
                throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_SetAccessLevelNotAllowed");
            }
            var failSafeStatus = Convert.ToBoolean(m_ProtectionAccessContainer["IsFailSafe"].PropertyValue, CultureInfo.CurrentCulture);
            // The range check runs first, then the fail-safe compatibility check, and both
            // failures report the same key.
            if (!ProtectionGridHelper.IsValidPlcProtectionLevel(protectionLevel) || !ProtectionGridHelper.CheckValidFailSafeProtectionLevel(protectionLevel, failSafeStatus))
            {
                throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_InvalidProtectionLevel");
            }

            // Enum.ToObject does no range check of its own, so this step relies on the validation
            // above.
            var mappedPlcProtectionLevel = (PlusProtectionAccessLevel)Enum.ToObject(typeof(PlusProtectionAccessLevel), protectionLevel);
            m_ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IProtectionAccessCommandHandler>().SaveProtectionAccessLevel(m_CpuCommonObject.ConfigObject.CoreObject, mappedPlcProtectionLevel);
            // The method never returns false; every failure is reported by throwing.
            return true;
        }

        bool VelvoTroAccessLevelService.ResetPassword(int protectionLevel)
        {
            // The blocked-mode check comes first, so such requests fail before any level
            // validation.
            CheckRuntimeAccessWithAccessControl();

            if (!ProtectionGridHelper.IsValidPlcProtectionLevel(protectionLevel))
            {
                throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_InvalidProtectionLevel");
            }

            var failSafeStatus = Convert.ToBoolean(m_ProtectionAccessContainer["IsFailSafe"].PropertyValue, CultureInfo.CurrentCulture);
            if (!ProtectionGridHelper.CheckValidFailSafeProtectionLevel(protectionLevel, failSafeStatus))
            {
                throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_InvalidProtectionLevel");
            }
            // The current level is passed as a UInt32, together with the requested level and the
            // fail-safe flag, so the helper can check that the requested level is compatible with
            // the configured one.
            var compatibleProtectionLevel = Convert.ToInt32(m_ProtectionAccessContainer["ProtectionLevel"].PropertyValue, CultureInfo.CurrentCulture);

            ProtectionGridHelper.ValidateAccessLevelType(protectionLevel, failSafeStatus, Convert.ToUInt32(compatibleProtectionLevel));

            var mappedPlcProtectionLevel = (PlusProtectionAccessLevel)Enum.ToObject(typeof(PlusProtectionAccessLevel), protectionLevel);
            // A false result from the handler is reported as a password policy violation.
            if (!m_ProtectionAccessCommandHandler.ResetProtectionAccessPassword(m_CpuCommonObject.ConfigObject.CoreObject, mappedPlcProtectionLevel))
            {
                throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_PasswordPolicyViolation");
            }

            return true;
        }

        bool VelvoTroAccessLevelService.SetPassword(int protectionLevel, SecureString password)
        {
            CheckRuntimeAccessWithAccessControl();

            if (!ProtectionGridHelper.IsValidPlcProtectionLevel(protectionLevel))
            {
                throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_InvalidProtectionLevel");
            }

            // A null or empty password is rejected before rule validation and uses a different
            // exception factory from the other checks.
            if (password == null || password.Length == 0)
            {
                throw EngineeringExceptionFactory.EngineeringPasswordPolicyViolationException("PlcAccessLevelProviderFeedback", "OPN_PasswordIsEmpty", null);
            }

            var provider = new ProtectionAccessLevelPasswordRuleValidator(m_ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IPasswordRulesFactory>());
            // Password rules are validated before the fail-safe checks, so a weak password on an
            // incompatible level reports the rule failure first.
            provider.ValidatePasswordRules(provider.GetComplexPasswordRulesForPlusPlcs(), password);

            var failSafeStatus = Convert.ToBoolean(m_ProtectionAccessContainer["IsFailSafe"].PropertyValue, CultureInfo.CurrentCulture);
            if (!ProtectionGridHelper.CheckValidFailSafeProtectionLevel(protectionLevel, failSafeStatus))
            {
                throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_InvalidProtectionLevel");
            }

            var compatibleProtectionLevel = Convert.ToInt32(m_ProtectionAccessContainer["ProtectionLevel"].PropertyValue, CultureInfo.CurrentCulture);

            ProtectionGridHelper.ValidateAccessLevelType(protectionLevel, failSafeStatus, Convert.ToUInt32(compatibleProtectionLevel));

            var mappedPlcProtectionLevel = (PlusProtectionAccessLevel)Enum.ToObject(typeof(PlusProtectionAccessLevel), protectionLevel);
            // Here a false result from the handler is reported as a duplicate password.
            if (!m_ProtectionAccessCommandHandler.SaveProtectionAccessPassword(m_CpuCommonObject.ConfigObject.CoreObject, mappedPlcProtectionLevel, password))
            {
                throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_DuplicatePassword");
            }

            return true;
        }

        private void CheckRuntimeAccessWithAccessControl()
        {
            if (m_IsUmacModeSupported)
            {
                // Among the supported modes, only Configured and UmacEnabled block password
                // changes; the other supported modes pass.
                if (m_UmacMode == UmacMode.Configured || m_UmacMode == UmacMode.UmacEnabled)
                {
                    throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_SetAccessLevelNotAllowed");
                }                
            }
        }

        private bool IsUmacSupported()
        {
            IHwcnUmacModeProviderFactory factory = m_CoreObject.GetWorkingContext().DlcResolver.Get<IHwcnUmacModeProviderFactory>();
            if (m_ConfigObject.IsStationManager())
            {
                // A station manager has no CPU-common element of its own, so the element is taken
                // from the rack's CPU. When there is no CPU, UMAC is treated as unsupported and
                // m_CpuCommon stays null.
                var cpu = m_ConfigObject.GetRack().GetCpu();
                if (cpu == null)
                {
                    return false;
                }
                m_CpuCommon = cpu.ConfigObject.CoreObject.GetElementByPositionNumber(5);
            }
            else
            {
                // Position 5 is the same CPU-common position that PlusPlcProtection uses.
                m_CpuCommon = m_CoreObject.GetElementByPositionNumber(5);
            }

            if (m_CpuCommon == null)
            {
                return false;
            }
            m_UmacMode = factory.Create(m_CpuCommon.GetConfigObject()).UmacMode;
            // Any mode other than NotSupported, including Configured and UmacEnabled, counts as
            // supported.
            return !(m_UmacMode == UmacMode.NotSupported);
        }
    }
}
