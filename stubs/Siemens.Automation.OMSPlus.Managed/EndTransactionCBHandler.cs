// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed delegate EndTransactionCBHandler, as the PLC languages name it:
// the callback of a client session when a transaction ended (its result and whether it was committed).
namespace Siemens.Automation.OMSPlus.Managed
{
    public delegate void EndTransactionCBHandler(ServiceCBData callbackData, bool isCommit);
}
