/*
 * Declares the reader for ident XML, which yields an IdentXmlType from either an XmlReader or an
 * outer XML string. The file also holds the enum of ident XML kinds and a holder for a well-known
 * net id.
 */
using System.Xml;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    internal interface IIdentXmlReader
    {
        IdentXmlType ReadIdentData(XmlReader identReader);

        IdentXmlType ReadIdentData(string outerXml);
    }

    internal enum IdentXmlTypes
    {
        /// <summary>
        /// Values are explicit and skip 3 and 10, so casting either of those numbers gives a value
        /// with no named member.
        /// </summary>
        Undef = 0,
        Ident = 1,
        Label = 2,
        Instruction = 4,
        BlockInterfaceInfo = 5,
        FBBlock = 6,
        FCBlock = 7,
        AufDBBlock = 8,
        DepDBBlock = 9,
        Expression = 11,
        Constant = 12,
        MigrationInstruction = 13,
        Alarm = 14,
        Address = 15,
        SimaticStorage = 16,
        SimpleAccess = 17,
        GlobalAccess = 18,
        InterfaceAccess = 19,
        MultInstAccess = 20,
        DataTypeBlock = 21,
        DataTypeAccess = 22,
        IndirectDBAccess = 23,
        OBBlock = 24,
        ThisBlock = 25,
        StructuredTagAccess = 26,
        DirectType = 27,
        ReferenceOperand = 28,
        CBBlock = 29,
        MTHBlock = 30,
        FBTBlock = 31,
        NamedValueType = 32,
        NamedValue = 33
    }

    internal static class WellKnownNetId
    {
        internal static readonly int BlockInterface;
    }
}
