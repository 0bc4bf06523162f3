/*
 * Shows an error message box through a supplied feedback service, using title and message IDs plus
 * any number of extra parameters.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource
{
    internal interface IExternalSourceFeedbackService
    {
        void ShowErrorMessageBox(IFeedbackService feedbackService, String titleId, String messageId, params Object[] parameters);
    }
}
