/*
 * Hands out a new thin adapter on each call; all of them read and write the same role, check typed
 * input before it is set, and watch the level and enable attributes on the CPU common module's
 * core object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter
{
    /// <summary>
    /// Exposes the role's certificate warning level (remaining certificate life in percent) as a uint property
    /// bound to the CPU common module's core object; values outside 1..100 are refused.
    /// </summary>
    internal class WarningLevelPropertyAdapter : IWarningLevelPropertyAdapterProvider
    {
        private readonly IWarningLevelRole m_WarningLevelRole;
        private readonly ICoreObject m_CpuCommonModule;
        /// <summary>
        /// A change to either attribute, the level or the switch that turns the warning on, makes
        /// the adapters refresh.
        /// </summary>
        private readonly IEnumerable<string> m_AttributeObserve = new List<string> { "CertificateWarningLevel", "EnableCertificateWarningLevel" };

        public WarningLevelPropertyAdapter(IWarningLevelRole warningLevelRole, IConfigObject cpuCommonModule)
        {
            m_WarningLevelRole = warningLevelRole;
            // Keeps the core object reached through the given object's ConfigObject, which the
            // thin adapters are bound to.
            m_CpuCommonModule = cpuCommonModule.ConfigObject.CoreObject;
        }

        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            return new ThinPropertyAdapter(this, m_CpuCommonModule)
            {
                PropertyName = propertyName,
                PropertyType = typeof(uint),
                GetHandler = GetWarningLevel,
                SetHandler = SetWarningLevel,
                PropertyValidationValidateValue = ValidateWarningLevel,
                AttributesToObserve = m_AttributeObserve
            };
        }

        private object GetWarningLevel(PropertyAdapterBase propertyAdapter)
        {
            return m_WarningLevelRole.CertificateWarningLevel;
        }

        private void SetWarningLevel(PropertyAdapterBase propertyAdapter, object propertyValue)
        {
            // Convert.ToUInt32 throws for input that is not a uint, such as -1 or "abc"; the
            // 1..100 range is checked only in ValidateWarningLevel.
            m_WarningLevelRole.CertificateWarningLevel = Convert.ToUInt32(propertyValue, CultureInfo.InvariantCulture);
        }

        private bool ValidateWarningLevel(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // NumberStyles.None accepts plain digits only, so "+5", " 5" and "1,000" fail. Null
            // becomes an empty string and fails too. For example, "100" is valid, while "0" and
            // "101" fail the range check.
            bool valid = uint.TryParse(Convert.ToString(inputValue, CultureInfo.InvariantCulture), NumberStyles.None, CultureInfo.InvariantCulture, out uint level)
                         && level >= WarningLevelRole.MinimumWarningLevel && level <= WarningLevelRole.MaximumWarningLevel;
            // The error info is optional; the result is returned whether or not one is given.
            if (errorInfo != null)
            {
                errorInfo.ErrorState = valid ? ErrorState.NoError : ErrorState.Error;
                // The error text is taken in the current UI culture.
                errorInfo.ErrorDescription = valid ? string.Empty
                    : new MultiLanguageString(DynamicCertificateResources.MSG_REMAINING_CERTIFICATE_LIFE).ToString(CultureInfo.CurrentUICulture);
            }
            return valid;
        }
    }
}
