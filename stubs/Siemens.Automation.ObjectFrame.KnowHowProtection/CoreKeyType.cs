// Stands in for the host framework's know-how protection: the kinds of key an object can be protected with.
namespace Siemens.Automation.ObjectFrame.KnowHowProtection
{
    public enum CoreKeyType
    {
        KnowHowProtection
    }
}
