/*
 * Routes log messages to a formatter picked by the message's category. The constructor builds a
 * category-to-formatter map with one entry: the TIA upgrade conversion info category, mapped to an
 * UpgradeLogFormatter that receives all the injected services. Publish looks up the formatter for
 * the incoming message's category and hands the message to it. Messages of any other category are
 * rejected with an exception instead of being dropped.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Welrator.Safety.Core.Log.Formatter;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using Siemens.Welrator.Safety.Interface.Tia;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Core.Log.Handler
{
    public class TiaConvertLogHandler : BaseLogHandler, ITiaConvertLogHandler
    {
        /// <summary>
        /// Filled once in the constructor and only read afterwards, so the set of supported
        /// categories is fixed for the life of the handler.
        /// </summary>
        private IDictionary<Category, ILogFormatter<ILogMessage>> LogFormatter { get; }

        public TiaConvertLogHandler(IFCpu fCpu, IFailsafeObjectFactory failsafeObjectFactory, ILogCreator logCreator, ILogListProvider logListProvider,
            IFailsafeLogService failsafeLogService,
            IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> oldCalculatedSignaturesStorage,
            IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> newCalculatedSignaturesStorage,
            IFailsafeKnowHowFactory failsafeKnowHowFactory,
            ILibraryVersionService libraryVersionService,
            IFailsafeReleaseManagementService releaseManagementService,
            ISafetyGlobalSettings globalSettings,
            IIecplTargetPublicFacade iecplTargetPublicFacade)
        {
            // This is the only constructor argument checked here; every other service, including
            // null ones, is passed on to the formatter as given.
            if (failsafeKnowHowFactory == null)
            {
                throw new ArgumentNullException("failsafeKnowHowFactory");
            }
            LogFormatter = new Dictionary<Category, ILogFormatter<ILogMessage>>
            {
                {Category.TiaUpgradeConversionInfo, new UpgradeLogFormatter(fCpu, failsafeObjectFactory, logCreator, logListProvider, failsafeLogService, oldCalculatedSignaturesStorage, newCalculatedSignaturesStorage, failsafeKnowHowFactory, libraryVersionService, releaseManagementService, globalSettings, iecplTargetPublicFacade)},
            };
        }
        public override void Publish(ILogMessage logMessage)
        {
            if (logMessage == null)
            {
                throw new ArgumentNullException("logMessage");
            }

            ILogFormatter<ILogMessage> formatter;
            // TryGetValue leaves formatter null for a category that has no entry, so the check
            // below turns that case into an InvalidOperationException naming the category rather
            // than a KeyNotFoundException.
            LogFormatter.TryGetValue(logMessage.Category, out formatter);

            if (formatter == null)
            {
                throw new InvalidOperationException(string.Format("Category {0} not supported from {1}.", logMessage.Category,
                    nameof(TiaConvertLogHandler)));
            }

            // The formatter does all the work; Publish only selects it.
            formatter.ApplyFormat(logMessage);
        }
    }
}
