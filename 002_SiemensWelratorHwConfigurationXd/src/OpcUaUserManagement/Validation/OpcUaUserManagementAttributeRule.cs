/*
 * Rule that passes only when a boolean attribute on the OPC UA submodule reads true. The attribute
 * must be either the enable-server or the enable-password-authentication attribute; any other name
 * makes the rule fail. The rule provider adds one rule for each of the two, and they run first for
 * every user operation.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Validation
{
    using System;

    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

    /// <summary>
    /// Validation rule to validate OpcUa enable setting.
    /// </summary>
    internal class OpcUaUserManagementAttributeRule : IRule
    {
        private readonly string m_AttributeName;

        private readonly IConfigBase m_OpcUaSubmodule;

        string IRule.ErrorMessageId
        {
            // Both attribute names share this one message id, so the caller cannot tell which
            // setting was off.
            get { return "OPN_UserNameOpcParametersDisabled"; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaUserManagementAttributeRule"/> class.
        /// </summary>
        /// <param name="attributeName">Attribute to get the status</param>
        /// <param name="opcUaSubmodule">OPCUA Submodule on which user operation is going on.</param>
        internal OpcUaUserManagementAttributeRule(string attributeName, IConfigBase opcUaSubmodule)
        {
            // A null or empty name is rejected at construction instead of failing later in
            // Validate.
            if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentNullException(nameof(attributeName));
            }

            if (opcUaSubmodule == null)
            {
                throw new ArgumentNullException(nameof(opcUaSubmodule));
            }

            this.m_AttributeName = attributeName;
            this.m_OpcUaSubmodule = opcUaSubmodule;
        }

        /// <inheritdoc />
        bool IRule.Validate()
        {
            // Only the two known attribute names are read; any other name fails without touching
            // the submodule.
            if (!this.IsValidAttribute())
            {
                return false;
            }

            return this.GetAttributeValueStatus();
        }

        private bool GetAttributeValueStatus()
        {
            // The access code is created here and never inspected, so the returned value is used
            // as is.
            return this.m_OpcUaSubmodule.AttributeAccess.GetAnyAttribute(this.m_AttributeName, new AttributeAccessCode(), true);
        }

        private bool IsValidAttribute()
        {
            return (this.m_AttributeName == "OpcUaEnableServer" || this.m_AttributeName == "OpcUaEnablePasswordAuthentication");
        }
    }
}
