using System;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities.NavigationFilters;

namespace Siemens.Welrator.Hwcn.FHwcn.Common.FailsafeUtilityLoader
{
    /// <summary>The failsafe utilities the loader hands out; the CRC, attribute and address utilities are not written (no caller on the start's paths).</summary>
    internal sealed class FUtilizer : IFUtilizer
    {
        public IFBaseUtilities Base { get; } = new FBaseUtilities();

        public IFNavigationUtilities Navigation { get; } = new FNavigationUtilities();

        public IFFilterUtilities Filter { get; } = new FFilterUtilities();

        public IFCrcUtility Crc => throw new NotSupportedException("the failsafe CRC utility is not written");

        public IFAttributeUtilities Attribute => throw new NotSupportedException("the failsafe attribute utility is not written");

        public IFAddressUtilities Address => throw new NotSupportedException("the failsafe address utility is not written");
    }
}
