/*
 * Supplies a working context for a target environment, and builds a command from a working
 * context, such as the one ProvideWorkingContext gives, together with the target environment and a
 * name-object collection.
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
    /// <summary>
    /// The pnv block importer data provider, as its users call it.
    /// </summary>
    public interface IPnvBlockImporterDataProvider
    {
        IWorkingContext ProvideWorkingContext(IBrowsable targetEnvironment);

        ICommand CreateCommand(IWorkingContext persistenceWorkingContext, IBrowsable targetEnvironment, NameObjectCollection nameObjectCollection);
    }
}
