/*
 * Contract for importing one network's information into the current compile unit, with
 * multilingual texts supplied alongside. IImportFactory creates one for a given language, IECPL
 * object, logger and resource file path.
 */
namespace Siemens.Welrator.Lang.Documents.DOL
{
    using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
    using Siemens.Welrator.Lang.DBE;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal interface INetworkImporter
    {
        bool Import(INetworkInformation network, ICompileUnit currentCompileUnit, MultiLingualTexts multiLingualText);
    }
}
