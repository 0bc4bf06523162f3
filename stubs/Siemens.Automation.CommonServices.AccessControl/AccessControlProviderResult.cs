// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl class
// AccessControlProviderResult: an access-control provider's answer - the access it grants and the claim token.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public class AccessControlProviderResult
    {
        public AccessControlProviderResult()
        {
        }

        /// <summary>The answer granting the access under the token.</summary>
        public AccessControlProviderResult(AccessRight access, string token)
        {
            Access = access;
            Token = token;
        }

        public AccessRight Access { get; set; }

        public string Token { get; set; }

        /// <summary>What the provider tells of the access it grants (e.g. the function rights the user lacks).</summary>
        public object AccessInfo { get; set; }
    }
}
