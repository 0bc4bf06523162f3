// Stands in for the host framework's compare service: the result of comparing a left with a right object.
namespace Siemens.Automation.CommonServices.Compare.Core
{
    public enum CompareResults
    {
        Equal,
        NotEqual,
        EqualPartially
    }
}
