/*
 * Supplies the working context and the import command used for importing blocks.
 * ProvideWorkingContext asks the target for its IWorkingContextProvider service and returns null
 * when that service is absent. The target itself must implement IServiceProvider, or the cast
 * throws. CreateCommand obtains the command processor for that context and creates the
 * "DataExchange.ContextImportHandler" command. The target is its only object, and the given
 * collection supplies the parameters.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
    internal class PnvBlockImporterDataProvider : IPnvBlockImporterDataProvider
    {
        public IWorkingContext ProvideWorkingContext(IBrowsable targetEnvironment)
        {
            var workingContextProvider = ((IServiceProvider) targetEnvironment).GetService(typeof(IWorkingContextProvider)) as IWorkingContextProvider;
            return workingContextProvider?.WorkingContext;
        }

        public ICommand CreateCommand(IWorkingContext persistenceWorkingContext, IBrowsable targetEnvironment, NameObjectCollection nameObjectCollection)
        {
            var commandProcessor = ((IWorkingContextServiceFacade) WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(persistenceWorkingContext);
            return commandProcessor.CreateCommand("DataExchange.ContextImportHandler", new List<object> { targetEnvironment }, nameObjectCollection);
        }
    }
}
