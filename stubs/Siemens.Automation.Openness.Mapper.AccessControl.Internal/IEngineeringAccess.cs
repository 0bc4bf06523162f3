// Stands in for the host framework's Siemens.Automation.Openness.Mapper.AccessControl.Internal interface IEngineeringAccess.
namespace Siemens.Automation.Openness.Mapper.AccessControl.Internal
{
    public interface IEngineeringAccess
    {
        /// <summary>Whether the Openness access changes the project (not only reads it).</summary>
        bool ModifyingAccess { get; }
    }
}
