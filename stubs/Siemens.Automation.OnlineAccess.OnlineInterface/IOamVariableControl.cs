// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface of the same name (a wave had put an
// empty copy in 001's Diagnostic.Online namespace; the control-and-monitor access of a connection hands it out).
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    /// <summary>Reads and writes OAM (S7 online) variables of a device.</summary>
    public interface IOamVariableControl
    {
        /// <summary>A container for the variables of a request.</summary>
        IOamVariableContainer VariableContainer { get; }

        /// <summary>Sends the container's read request; 0 on success, else the error code.</summary>
        int Read(ref IOamVariableContainer variableContainer, bool async);

        /// <summary>Sends the container's write request; 0 on success, else the error code.</summary>
        int Write(ref IOamVariableContainer variableContainer, bool async);
    }
}
