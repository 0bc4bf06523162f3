// Stands in for the host framework's Siemens.Automation.FeatureContracts interface ISCLFeatureSet, as the PLC languages name it.
namespace Siemens.Automation.FeatureContracts
{
    public interface ISCLFeatureSet
    {
    }
}
