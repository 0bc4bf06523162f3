using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.Xml;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Specific interface needed for block logic-specific processing in general import/export 
    /// of PLC-data as per requirements from General Import/Export
    /// </summary>
    [PublicUse]    
    public interface VelvoTroDataExportImport
    {
        /// <summary>
        /// Hooks called around general export and import; the Pre and Post pairs bracket each
        /// operation.
        /// </summary>
        void PreExport(NameObjectCollection arguments);
        void PostExport(NameObjectCollection arguments);
        void PreImport(NameObjectCollection arguments);
        void PostImport(NameObjectCollection arguments);

        /// <summary>
        /// Add special object implementations for the specified core object
        /// </summary>
        void ExportAdditonalDataFor(ICoreObject coreObject, XmlWriter writer);

        /// <summary>
        /// Import special object implementations for the specified core object
        /// </summary>
        void ImportAdditionalDataFor(ICoreObject coreObject, XmlReader reader);
    }
}
