using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses
{
    /// <summary>The address ranges a verification found free (each written start and end, dot-separated).</summary>
    public interface IAddressVerificationFreeRangesDetails
    {
        IEnumerable<object> FreeAddressRanges { get; }
    }
}
