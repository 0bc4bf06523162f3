/*
 * Imports external sources from a list of string key-value pairs and returns the created sources.
 * ImportedObjects exposes the objects that the import produced.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal interface IExternalSourceImporter
    {
        IList<IExternalSource> Import(IList<KeyValuePair<string, string>> externalSourcesToImport);
        IEnumerable<object> ImportedObjects { get; }
    }
}
