/*
 * Builds a VAT input parser for a variable table. The table's controller target serves as the
 * service provider whose working context loads the syntax check DLC. A new feedback context from
 * the feedback service is attached to that check, the debugging-tool flag is set on it, and it is
 * wrapped in a VatInputParser. A missing table or service provider throws ArgumentNullException,
 * and a missing working context provider, syntax check or feedback service throws
 * VatServiceException.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.InputParser
{
    /// <summary>
    /// Access to factory for <see cref="IVatInputParser"/>
    /// </summary>
    internal class VatInputParserFactory : IVatInputParserFactory
    {
        /// <summary>
        /// See <see cref="IVatInputParserFactory.CreateInputParserFor"/>
        /// </summary>
        public IVatInputParser CreateInputParserFor(IVarTableStorage table, bool isDebuggingTool = true)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            // The as cast yields null when the target is not an IServiceProvider, and the helper
            // then throws ArgumentNullException; the IVatInputString cast is direct and throws if
            // the check lacks that interface.
            var syntaxCheck = LoadVatSyntaxCheckDlcAndRegisterFeedbackContext(table.ControllerTarget as IServiceProvider);
            ((IVatInputString)syntaxCheck).SetIsDebuggingTool(isDebuggingTool);
             
            var inputParser = new VatInputParser(syntaxCheck);

            return inputParser;
        }

        private static IVatSyntaxCheck LoadVatSyntaxCheckDlcAndRegisterFeedbackContext(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            var workingContextProvider = (IWorkingContextProvider)serviceProvider.GetService(typeof(IWorkingContextProvider));
            if (workingContextProvider == null)
            {
                throw new VatServiceException("The IWorkingContextProvider for loading the VatSyntaxCheck could not be loaded.");
            }

            // The direct cast throws InvalidCastException for an object of another type, so the
            // null check below only covers a null result from Load.
            var vatSyntaxCheck = (IVatSyntaxCheck)workingContextProvider.WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.VatSyntaxCheck");
            if (vatSyntaxCheck == null)
            {
                throw new VatServiceException("The IVatSyntaxCheck could not be created.");
            }

            // Create FeedbackContext
            var feedbackService = (IFeedbackService)workingContextProvider.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService");
            if (feedbackService == null)
            {
                throw new VatServiceException("The IFeedbackService could not be created.");
            }
            // The feedback context is set before the check is returned, so the parser never
            // receives a check without one.
            vatSyntaxCheck.FeedbackContext = feedbackService.CreateFeedbackContext("VatSyntaxChecker");

            return vatSyntaxCheck;
        }
    }
}
