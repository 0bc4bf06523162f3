/*
 * Rebuilds a multi-instance access from XML through six stages run in order on one forward-only
 * reader: ident, operand, storage, storage data, interface access, and finally its own MIAD stage.
 * Each stage wraps the temporary data of the stage before it. The MIAD stage parses seven numeric
 * attributes, rejects the whole element on the first value that fails to parse, and hands the
 * values with the interface-access data to TempMultInstAccessData, which MultInstAccess then
 * wraps.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class MultInstAccessXmlStorageReader_V14 : InterfaceAccessXmlStorageReader_V14
    {
        /// <summary>
        /// Single shared instance; the protected constructor still lets subclasses be created.
        /// </summary>
        public static readonly MultInstAccessXmlStorageReader_V14 Instance = new MultInstAccessXmlStorageReader_V14();

        protected MultInstAccessXmlStorageReader_V14() { }

        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            var iData = LoadTempIdentData(requirements.XmlReader);
            var opData = LoadTempOperandData(requirements.XmlReader, iData);
            var sData = LoadTempStorageData(requirements.XmlReader, opData);
            var simSData = LoadTempWelratorStorageData(requirements.XmlReader, sData);
            var iAData = LoadTempInterfaceAccessData(requirements.XmlReader, simSData);
            return new MultInstAccess(LoadTempMultInstAccessData(requirements.XmlReader, iAData));
        }

        private TempMultInstAccessData LoadTempMultInstAccessData(XmlReader reader, TempInterfaceAccessData tempInterfaceAccessData)
        {
            // The interface-access stage must leave the reader on the MIAD element; if it does
            // not, loading stops here with an exception.
            if (reader.Name != "MIAD")
            {
                throw new IdentStorageManagerException("MultInstAccessData: reader not on MIAD element");
            }
            // uint.TryParse fails on a missing attribute (the indexer returns null), on empty
            // text, on a negative number such as "-1" and on anything above 4294967295. Each
            // failure throws with the field's name.
            uint classicAbsOffset;
            if (!uint.TryParse(reader["CO"], out classicAbsOffset))
            {
                throw new IdentStorageManagerException("MultInstAccess: ClassicAbsOffset not valid.");
            }
            uint retainAbsOffset;
            if (!uint.TryParse(reader["RO"], out retainAbsOffset))
            {
                throw new IdentStorageManagerException("MultInstAccess: RetainAbsOffset not valid.");
            }
            uint volatileAbsOffset;
            if (!uint.TryParse(reader["VO"], out volatileAbsOffset))
            {
                throw new IdentStorageManagerException("MultInstAccess: VolatileAbsOffset not valid.");
            }
            // The checks run in the order CO, RO, VO, CS, RS, VS, MURID, so only the first bad
            // attribute is reported.
            uint classicBitSize;
            if (!uint.TryParse(reader["CS"], out classicBitSize))
            {
                throw new IdentStorageManagerException("MultInstAccess: ClassicBitSize not valid.");
            }
            uint retainBitSize;
            if (!uint.TryParse(reader["RS"], out retainBitSize))
            {
                throw new IdentStorageManagerException("MultInstAccess: RetainBitSize not valid.");
            }
            uint volatileBitSize;
            if (!uint.TryParse(reader["VS"], out volatileBitSize))
            {
                throw new IdentStorageManagerException("MultInstAccess: VolatileBitSize not valid.");
            }
            int multFbUdtRefId;
            // MURID is parsed as an int, so unlike the offsets and sizes a negative id such as
            // "-1" is accepted.
            if (!int.TryParse(reader["MURID"], out multFbUdtRefId))
            {
                throw new IdentStorageManagerException("MultInstAccess: MfbUDTRefId not valid.");
            }
            // The reader moves past MIAD only after all seven values have parsed; if any parse
            // throws, the reader stays on MIAD.
            ReadToNextElement(reader);
            // The argument order differs from the read order: the UDT reference id comes first,
            // then the three offsets, the three sizes and the parent data.
            return new TempMultInstAccessData(multFbUdtRefId, classicAbsOffset, retainAbsOffset, volatileAbsOffset, classicBitSize, retainBitSize, volatileBitSize, tempInterfaceAccessData);
        }
    }
}
