/*
 * Emits the storage section of an ident as an SD element following the operand-level output. It
 * writes BB and PSS only when they hold non-default values.
 */
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;

internal class StorageXmlStorageWriter_V15 : OperandXmlStorageWriter_V15
{
    protected StorageXmlStorageWriter_V15()
    {
    }

    public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
    {
        // The order matters: the matching reader reads operand data first and then requires SD.
        base.StoreIdentData(requirements);
        var identData = (TempStorageData)requirements.IdentData;

        requirements.XmlWriter.WriteStartElement("SD");

        // A false flag writes nothing, and the reader's default of false restores it.
        if (identData.IsByteBool)
            requirements.XmlWriter.WriteAttributeString("BB", "1");

        // PSS is skipped for None, the value the reader uses when the attribute is absent.
        if (identData.ParentSpecificStatement != ParentSpecificStatement.None)
        {
            requirements.XmlWriter.WriteAttributeString("PSS",
                EnumConverter.ToString(identData.ParentSpecificStatement));
        }

        requirements.XmlWriter.WriteEndElement();
    }
}
