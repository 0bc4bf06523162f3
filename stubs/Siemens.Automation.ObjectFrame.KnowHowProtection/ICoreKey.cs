// Stands in for the host framework's know-how protection: the key an object is protected with.
namespace Siemens.Automation.ObjectFrame.KnowHowProtection
{
    public interface ICoreKey
    {
    }
}
