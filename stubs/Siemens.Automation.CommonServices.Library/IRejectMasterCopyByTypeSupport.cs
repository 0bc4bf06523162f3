// Stands in for the host framework's Siemens.Automation.CommonServices.Library.IRejectMasterCopyByTypeSupport.
namespace Siemens.Automation.CommonServices.Library
{
    public interface IRejectMasterCopyByTypeSupport
    {
        bool RejectExecute(System.Collections.Generic.IEnumerable<string> sourceObjectTypes, out Siemens.Automation.Basics.MultilingualText rejectionRationale);
        bool RejectUpdateUi(System.Collections.Generic.IEnumerable<string> sourceObjectTypes);
    }
}
