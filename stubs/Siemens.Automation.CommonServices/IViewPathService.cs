// Stands in for the host framework's Siemens.Automation.CommonServices interface IViewPathService, as the PLC languages name it.
namespace Siemens.Automation.CommonServices
{
    public interface IViewPathService
    {
        /// <summary>The objects from the top of the project view down to the object, the object last.</summary>
        Siemens.Automation.Basics.Browsing.IBrowsable[] GetPath(Siemens.Automation.Basics.Browsing.IBrowsable browsable);
    }
}
