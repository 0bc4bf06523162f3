// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement interface IProjectCompatibilityForServicePack, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IProjectCompatibilityForServicePack
    {
        /// <summary>Enables the feature set of the service pack version in the open project; false where it can't.</summary>
        bool TryEnableServicePackFeatureSet(System.Version servicePackVersion);
    }
}
