/*
 * Writes a structured-tag-access ident. The simple-access writer first emits its sections, then an
 * STAD element is appended whose TIRD attribute holds the type ident reference id.
 */
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;

internal class StructuredTagAccessXmlStorageWriter_V15 : SimpleAccessXmlStorageWriter_V15
{
    public static readonly StructuredTagAccessXmlStorageWriter_V15 Instance = new();

    protected StructuredTagAccessXmlStorageWriter_V15()
    {
    }

    public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
    {
        // Base output must precede STAD, because the reader reaches STAD only after the
        // simple-access stages.
        base.StoreIdentData(requirements);
        var identData = (TempStructuredTagAccessData)requirements.IdentData;

        requirements.XmlWriter.WriteStartElement("STAD");

        // TIRD is always written, even when it is 0, which is also what the reader assumes when it
        // is missing.
        requirements.XmlWriter.WriteAttributeString("TIRD", identData.TypeIdentRefId.ToString());

        requirements.XmlWriter.WriteEndElement();
    }
}
