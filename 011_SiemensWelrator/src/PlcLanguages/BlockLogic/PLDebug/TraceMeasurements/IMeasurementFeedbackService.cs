/*
 * Declares one logging call per measurement failure kind, each returning an IMessageCell; OMS
 * errors also pass their completion code.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.TraceMeasurements {
    internal interface IMeasurementFeedbackService
    {
        IMessageCell LogConnectionError();
        IMessageCell LogDownloadTokenError();
        IMessageCell LogLegitimationError();
        IMessageCell LogMeasurementNotFoundError();
        IMessageCell LogOmsError(long omsCompleteCode);
    }
}
