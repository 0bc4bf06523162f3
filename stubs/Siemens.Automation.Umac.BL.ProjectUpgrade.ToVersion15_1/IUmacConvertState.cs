// Stands in for the host framework's Siemens.Automation.Umac.BL.ProjectUpgrade.ToVersion15_1 interface IUmacConvertState.
namespace Siemens.Automation.Umac.BL.ProjectUpgrade.ToVersion15_1
{
    public interface IUmacConvertState
    {
        /// <summary>Whether the UMAC part of the project upgrade succeeded.</summary>
        bool IsConversionSuccessful();
    }
}
