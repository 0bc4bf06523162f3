/*
 * Checks a semicolon separated list of trusted certificate IDs. It fails on empty or blank input
 * and on more than 16 entries that parse as uint, and in each case sets ErrorMessageId to the
 * matching message key.
 */
using Siemens.Welrator.HwConfiguration.ModulesFramework;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    /// <summary>
    /// Validation rule for checking the trusted certificate IDs in the UMC 
    /// </summary>
    internal class UmcTrustedCertificateIdsRule : IValidationRule
    {
        string IValidationRule.ErrorMessageId
        {
            get { return m_ErrorMessageId; }
        }

        /// <inheritdoc />
        bool IValidationRule.Validate (string inputValue)
        {
            if (string.IsNullOrEmpty(inputValue) ||
                string.IsNullOrWhiteSpace(inputValue))
            {
                m_ErrorMessageId = "CC_UmcServerTrustedCertificateEmptyConsistencyMsg";
                return false;
            }

            string[] splitStrings = inputValue.Split(new char[] { ';' });
            int index = 0;
            foreach (var item in splitStrings)
            {
                // Only entries that parse as uint are counted. For example, "1;2;abc;;3" counts 3
                // and passes, while 17 numeric entries fail as soon as the 17th is counted.
                if (uint.TryParse(item, out uint result))
                {
                    index++;
                    if (index > 16)
                    {
                        m_ErrorMessageId = "CC_UmcServerTrustedCertificatesExceedConsistencyMsg";
                        return false;
                    }
                }
            }

            return true;
        }

        private string m_ErrorMessageId = string.Empty;
    }
}
