/*
 * Reads the storage section of an ident from an SD element. Its BB and PSS attributes are turned
 * into a TempStorageData layered over the already-loaded operand data.
 */
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Utilities.Persistence;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using XmlExtensions = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.XmlExtensions;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;

internal class StorageXmlStorageReader_V15 : OperandXmlStorageReader_V15
{
    protected StorageXmlStorageReader_V15()
    {
    }

    protected TempStorageData LoadTempStorageData(XmlReader reader, TempOperandData tmpOperandData)
    {
        // The caller must position the reader on SD; any other element aborts the load with
        // IdentStorageManagerException.
        if (reader.Name != "SD")
            throw new IdentStorageManagerException("reader not on SD element");
        // Absent attributes fall back to false and ParentSpecificStatement.None. These are the
        // values the writer omits, so a value written as absent reads back unchanged.
        var isByteBool = XmlExtensions.ParseBoolAttribute(reader, "BB", false);
        var tempStorageData = new TempStorageData(
            XmlExtensions.ParseEnum(reader, "PSS", ParentSpecificStatement.None), isByteBool, tmpOperandData);

        // Called once the attributes are parsed, so the following section is read from its own
        // element.
        ReadToNextElement(reader);
        return tempStorageData;
    }
}
