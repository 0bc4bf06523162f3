// Stands in for the host framework's Siemens.Automation.DataExchange.Import exception ImportShouldAbortMigrationException,
// which an import finalizer throws to abort the whole import (054's migration finalizer, when the migrated safety program
// is not consistent). Only the constructor its caller uses: the message resource (assembly, resource name, message id,
// its parameters) and the text to show where the resource is not there.
namespace Siemens.Automation.DataExchange.Import
{
    public class ImportShouldAbortMigrationException : System.Exception
    {
        public ImportShouldAbortMigrationException(string resourceAssemblyName, string resourceName, string messageId,
            object[] messageParameters, string fallbackMessage, System.Exception innerException)
            : base(fallbackMessage, innerException)
        {
        }
    }
}
