using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Compile.Make
{
    ///////////////////////////////////////////////////////////////////////////
    //
    // Make internal dynamic param based logging.
    //
    public interface IMakeDynamicParamBasedLogging
    {
        ///////////////////////////////////////////////////////////////////////
        //
        // Takes the given param, generates a new log message object with it,
        // gives it to MessageWriter to write it to the logs, and retain.
        //
        void LogMessage(IIECPLObject block, string messageId,
            MessageCellParameters msgParams);

    } // End of interface IMakeDynamicParamBasedLogging.
}
