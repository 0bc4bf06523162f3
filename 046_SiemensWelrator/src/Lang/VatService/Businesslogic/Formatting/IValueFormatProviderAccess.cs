/*
 * Hands out the one IValueFormatProvider that serves as the default.
 */
namespace Siemens.Welrator.Lang.VatService.Businesslogic.Formatting
{
    internal interface IValueFormatProviderAccess
    {
        IValueFormatProvider DefaultValueFormatProvider { get; }
    }
}
