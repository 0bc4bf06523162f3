// Stand-in for the host framework: the logger a library batch (update, harmonize, prepare instances) and the
// device updater write their messages to.
namespace Siemens.Automation.CommonServices.Library
{
    public interface IBatchLogger
    {
        /// <summary>Writes the message to the batch's log.</summary>
        void AddMessage(BatchLogMessage message);
    }
}
