/*
 * Rebuilds a StructuredTagAccess ident from XML by chaining loaders. Each loader wraps the temp
 * data of the stage before it: ident, operand, storage, extended storage, simple access, and
 * finally the STAD element. All stages share one XmlReader and depend on where the previous stage
 * left it, so the calls must run in this order.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.Types.DOL;
using Siemens.Welrator.PlcLanguages.Utilities.Persistence;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Util;
using XmlExtensions = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.XmlExtensions;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;

internal class StructuredTagAccessXmlStorageReader_V15 : SimpleAccessXmlStorageReader_V15
{
    public static readonly StructuredTagAccessXmlStorageReader_V15 Instance = new();

    protected StructuredTagAccessXmlStorageReader_V15()
    {
    }

    public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
    {
        // Reordering these calls would leave later stages on the wrong element, and their name
        // checks would then throw IdentStorageManagerException.
        var tidd = LoadTempIdentData(requirements.XmlReader);
        var tod = LoadTempOperandData(requirements.XmlReader, tidd, requirements.ImTypeStringSerializer);
        var tsd = LoadTempStorageData(requirements.XmlReader, tod);
        var tssd = LoadTempWelratorStorageData(requirements.XmlReader, tsd, requirements.ImTypeStringSerializer);
        var tsad = LoadTempSimpleAccessData(requirements.XmlReader, tssd, requirements.FixedIndexLinkCollectionService);

        // LoadSTAData reads only the TIRD attribute and does not call ReadToNextElement, so the
        // reader stays on STAD when it returns.
        var stad = LoadSTAData(requirements.XmlReader, tsad);

        return new StructuredTagAccess(stad);
    }

    private static TempStructuredTagAccessData LoadSTAData(XmlReader reader, TempSimpleAccessData tempSimpleAccessData)
    {
        // Throws when the simple-access stage did not leave the reader on STAD.
        if (reader.Name != "STAD")
            throw new IdentStorageManagerException("STAData: reader not on STAData element");

        // A missing TIRD yields 0.
        var typeIdentRefId = XmlExtensions.ParseIntAttribute(reader, "TIRD", 0);

        return new TempStructuredTagAccessData(typeIdentRefId, tempSimpleAccessData);
    }
}
