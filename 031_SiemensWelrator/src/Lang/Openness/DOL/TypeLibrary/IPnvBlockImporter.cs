using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DataExchange.Import;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
    /// <summary>
    /// The pnv block importer, as its users call it.
    /// </summary>
    public interface IPnvBlockImporter
    {
        /// <summary>Imports the generated document into the target environment as a block of that kind.</summary>
        CommandResult ExecuteImportCommand(string generatedXmlFilePath, IBrowsable targetEnvironment, NameObjectCollection additionalParameters, LibBlockType libBlockType, ImportOptions importOption = ImportOptions.None);
    }
}
