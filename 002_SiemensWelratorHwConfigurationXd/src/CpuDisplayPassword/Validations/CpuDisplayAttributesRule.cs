using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Validations
{
    /// <summary>
    /// This rule represents the CPU Display Module attributes should not contain invalid values.
    /// </summary>
    internal class CpuDisplayAttributesRule : IRule
    {
        private readonly IConfigBase m_Module = null;

        /// <summary>
        /// Constructor for the <see cref="CpuDisplayAttributesRule"/> class.
        /// </summary>
        /// <param name="module">CPU display module.</param>
        public CpuDisplayAttributesRule(IConfigBase module)
        {
            // A null module is rejected at construction, so Validate can read attributes without
            // checking.
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            this.m_Module = module;
        }

        /// <summary>
        /// Validates the attribute values of CPU display module.
        /// </summary>
        /// <returns>returns true if the attribute values are valid.</returns>
        bool IRule.Validate()
        {
            // Both checks must pass; the && skips the protection check when the first one fails.
            // Either failure gives the same message id.
            return ((IsWriteAccess()) && (IsEnableDisplayProtectionEnabled()));
        }

        /// <summary>
        /// Get the ErrorMessageId of the corresponding rule.
        /// </summary>
        string IRule.ErrorMessageId
        {
            get
            {
                return "OPN_DisplayParametersDisabled";
            }
        }

        /// <summary>
        /// Gets the value from the property <see cref="AttributeNames.EnableDisplayProtection" />
        /// </summary>
        /// <returns>True if the DisplayPassword is enabled else false.</returns>
        private bool IsEnableDisplayProtectionEnabled()
        {
            // If the attribute cannot be read, false is returned, so the rule fails.
            return m_Module.AttributeAccess.GetAnyAttribute<bool>("EnableDisplayProtection", new AttributeAccessCode(), false);
        }

        /// <summary>
        /// Gets the value from the property <see cref="AttributeNames.ReadOnlyAccess" />
        /// </summary>
        /// <returns>True if the borad support write operations else false.</returns>
        private bool IsWriteAccess()
        {
            ITypeAttributeInfo typAttributeInfo = m_Module.AttributeAccess.GetTypeAttribute("ReadOnlyAccess");
            // If the type attribute is missing, this returns true.
            if (typAttributeInfo == null)
            {
                return true;
            }
            else
            {
                bool readOnlyAccess = false;
                // If the conversion does not succeed, readOnlyAccess keeps the false set above,
                // assuming the out parameter is left unchanged on failure.
                typAttributeInfo.GetValueAsBool(out readOnlyAccess);

                return !readOnlyAccess;
            }
        }
    }
}
