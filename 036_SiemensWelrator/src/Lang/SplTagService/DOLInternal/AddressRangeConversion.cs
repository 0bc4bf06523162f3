using System;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.SplTagService.DOLInternal
{
    /// <summary>
    /// A tag gives its address range under the older name (<see cref="SimaticAddressRange"/>); the LID
    /// ambiguity resolver keys its tags by <see cref="WelratorAddressRange"/>. A range goes to the member of
    /// the same name, one with no such member to <see cref="WelratorAddressRange.AddressRangeInvalid"/>.
    /// </summary>
    internal static class AddressRangeConversion
    {
        public static WelratorAddressRange ToWelratorAddressRange(this SimaticAddressRange addressRange)
        {
            WelratorAddressRange result;
            return Enum.TryParse(addressRange.ToString(), out result) ? result : WelratorAddressRange.AddressRangeInvalid;
        }
    }
}
