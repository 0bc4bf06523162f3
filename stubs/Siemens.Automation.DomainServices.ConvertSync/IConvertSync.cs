// Stand-in for the host framework: Siemens.Automation.DomainServices.ConvertSync interface IConvertSync, the service (DLC
// "Siemens.Automation.DomainServices.ConvertSync") that keeps converted objects in step while a conversion runs.
namespace Siemens.Automation.DomainServices.ConvertSync
{
    public interface IConvertSync
    {
        /// <summary>True while the PLC languages' clients are not to be told of changes of the language model (a conversion writes it).</summary>
        bool IgnoreIecplModelNotifications { get; }
    }
}
