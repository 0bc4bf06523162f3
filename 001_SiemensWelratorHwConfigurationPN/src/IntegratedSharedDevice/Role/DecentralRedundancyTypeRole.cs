/*
 * Holds one flag fixed at construction: whether the decentral redundancy type is R1.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
    internal sealed class DecentralRedundancyTypeRole : IDecentralRedundancyTypeRole
    {
        public bool IsR1 { get; }

        public DecentralRedundancyTypeRole(bool isR1)
        {
            IsR1 = isR1;
        }
    }
}
