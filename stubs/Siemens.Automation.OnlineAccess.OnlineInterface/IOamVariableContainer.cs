// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface of the same name (a wave had put an
// empty copy in 001's Diagnostic.Online namespace; the control-and-monitor access of a connection hands it out).
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    /// <summary>The variables of one OAM (S7 online) request: the raw request sent and the raw result received.</summary>
    public interface IOamVariableContainer
    {
        byte NumberOfVariables { get; set; }

        byte[] RawRequestBuffer { get; set; }

        /// <summary>The buffer the result is read into (its size limits the result).</summary>
        byte[] RawResultBuffer { get; set; }
    }
}
