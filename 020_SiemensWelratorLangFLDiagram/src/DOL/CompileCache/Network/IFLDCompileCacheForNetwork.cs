/*
 * Provides a network's FLD net, got or created and read from XML, optionally as a copy. The Try
 * variants report success as a bool and hand the net back as an out value. Feedback context and
 * error logger default to null.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network
{
    internal interface IFLDCompileCacheForNetwork
    {
        IFLDNet GetOrCreateNetAndReadXML(IFeedbackContext feedbackContext = null, IErrorLogger errorLogger = null);
        IFLDNet GetOrCreateNetAndReadXMLAndCopy(IFeedbackContext feedbackContext = null, IErrorLogger errorLogger = null);

        bool TryGetOrCreateNetAndReadXML(out IFLDNet net, IFeedbackContext feedbackContext = null, IErrorLogger errorLogger = null);
        bool TryGetOrCreateNetAndReadXMLAndCopy(out IFLDNet net, IFeedbackContext feedbackContext = null, IErrorLogger errorLogger = null);
    }
}
