// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl class AccessControlResult, as the PLC languages name it:
// the result of an access check, with the answer of the command target's provider.
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices.AccessControl
{
    public class AccessControlResult
    {
        private readonly Dictionary<string, AccessControlProviderResult> m_ProviderResults = new Dictionary<string, AccessControlProviderResult>();

        public AccessControlProviderResult CommandTargetAccessControlResult { get; set; }

        /// <summary>The access the check gave: the command target's provider's answer; Denied where none answered.</summary>
        public AccessRight Access => CommandTargetAccessControlResult?.Access ?? AccessRight.Denied;

        /// <summary>The answer a provider gave earlier in this check, by the provider's name.</summary>
        public bool TryGetProviderResult(string providerName, out AccessControlProviderResult providerResult)
        {
            return m_ProviderResults.TryGetValue(providerName, out providerResult);
        }
    }
}
