/*
 * Computes an LAddressCapabilities value: bit 0x1 is always set, and 0x2 is added only for R1, R2
 * or SwitchedS1 with an IO system, e.g. R2 with an IO system gives 0x3.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Laddr
{
    internal class LAddressCapabilityCalculator : ILAddressCapabilityCalculator
    {
        public ulong GetLAddressCapabilityValue(bool hasIOSystem, RedundancyLevel redLevel)
        {
            ulong value = 1;
            switch (redLevel)
            {
                case RedundancyLevel.R1:
                case RedundancyLevel.R2:
                case RedundancyLevel.SwitchedS1:
                    if (hasIOSystem)
                    {
                        value |= 0x2;
                    }

                    break;
            }

            return value;
        }
    }
}
