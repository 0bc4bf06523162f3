/*
 * Declares a safety-related extension interface that has no members.
 */
namespace Siemens.Welrator.OpcUa.Base.Types
{
    public interface IOpcUaSafetyRelatedExtension
    {
    }
}
