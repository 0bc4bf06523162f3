namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities
{
    /// <summary>
    /// The failsafe utilities of the hardware configuration, as the failsafe utility loader hands them out.
    /// </summary>
    public interface IFUtilizer
    {
        /// <summary>The CRC computations of failsafe modules.</summary>
        IFCrcUtility Crc { get; }

        /// <summary>What a device item is (CPU, module, head module ...) and what it can.</summary>
        IFBaseUtilities Base { get; }

        /// <summary>The way from a device item to its controller, head module, modules.</summary>
        IFNavigationUtilities Navigation { get; }

        /// <summary>The attributes of device items.</summary>
        IFAttributeUtilities Attribute { get; }

        /// <summary>The filters of navigation results.</summary>
        NavigationFilters.IFFilterUtilities Filter { get; }

        /// <summary>The addresses of failsafe modules.</summary>
        IFAddressUtilities Address { get; }
    }
}
