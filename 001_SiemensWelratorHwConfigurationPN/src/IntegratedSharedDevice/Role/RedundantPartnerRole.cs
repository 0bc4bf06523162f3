/*
 * Holds the id of the redundant partner, fixed at construction and not checked for null.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
    internal sealed class RedundantPartnerRole : IRedundantPartnerRole
    {
        public string RedundantPartnerId { get; }

        public RedundantPartnerRole(string redundantPartnerId)
        {
            RedundantPartnerId = redundantPartnerId;
        }
    }
}
