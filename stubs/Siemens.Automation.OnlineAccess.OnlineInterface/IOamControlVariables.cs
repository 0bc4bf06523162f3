// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface IOamControlVariables: the
// item of a control-and-monitor job that reads or writes variables of a connected device.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamControlVariables
    {
        /// <summary>The notifications of the item (values polled or changed).</summary>
        IOamClientInfo ClientInfo { get; }

        /// <summary>Whether the item reads or writes its variables.</summary>
        OamControlVariablesJobItemCommand JobItemCommand { get; set; }

        IOamVariablesRequest ReadRequestData { get; }

        IOamVariablesRequest WriteRequestData { get; }
    }
}
