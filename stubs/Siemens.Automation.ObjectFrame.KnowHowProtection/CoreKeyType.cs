// Stands in for the host framework's know-how protection: the kinds of key an object can be protected with.
namespace Siemens.Automation.ObjectFrame.KnowHowProtection
{
    public enum CoreKeyType
    {
        KnowHowProtection,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Builtin = 1,
    }
}
