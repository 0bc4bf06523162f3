// Stands in for the host framework's Siemens.Automation.DomainServices.IHSystemInformation.
namespace Siemens.Automation.DomainServices
{
    public interface IHSystemInformation
    {
        bool IsHSystem(Siemens.Automation.ObjectFrame.ICoreObject target);
        Siemens.Automation.ObjectFrame.ICoreObject GetPLC1(Siemens.Automation.ObjectFrame.ICoreObject target);
        Siemens.Automation.ObjectFrame.ICoreObject GetPLC2(Siemens.Automation.ObjectFrame.ICoreObject target);
        /// <summary>The redundancy id of the PLC in its H-system.</summary>
        int GetRedundancyId(Siemens.Automation.ObjectFrame.ICoreObject plc);
    }
}
