/*
 * Rebuilds InterfaceAccess idents from a forward-only XmlReader for two storage versions. LoadData
 * reads layered temp data from the most general to the most specific, each step taking the
 * previous result as its base: ident, operand, storage, the LoadTempWelratorStorageData step and
 * finally the IAD element. V15 also passes the ImTypeStringSerializer from the requirements to the
 * operand and LoadTempWelratorStorageData steps. Both classes read IAD the same way and throw
 * IdentStorageManagerException on a wrong element or an unparsable attribute.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using global::System;
    using global::System.Xml;

    using Interfaces;

    using DOLExternal.Ident;

    using DOL.Workflow.Interfaces;
    using DOL.IdentBl;

    using DACPrivate.DataAbstraction;

    /// <summary>
    /// Defines the reader for ident data.
    /// </summary>
    internal class InterfaceAccessXmlStorageReader_V14 : WelratorStorageXmlStorageReader_V14
    {
        public static readonly InterfaceAccessXmlStorageReader_V14 Instance = new InterfaceAccessXmlStorageReader_V14();

        protected InterfaceAccessXmlStorageReader_V14()
        {
        }

        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            // These calls follow the element order in the stream; XmlReader cannot move back, so
            // swapping two steps would leave a later step on the wrong element.
            TempIdentData               tempIdentData              = LoadTempIdentData(requirements.XmlReader);
            TempOperandData             tempOperandData            = LoadTempOperandData(requirements.XmlReader, tempIdentData);
            TempStorageData             tempStorageData            = LoadTempStorageData(requirements.XmlReader, tempOperandData);
            TempSimaticStorageData      tempWelratorStorageData     = LoadTempWelratorStorageData(requirements.XmlReader, tempStorageData);
            TempInterfaceAccessData     tempInterfaceAccessData    = LoadTempInterfaceAccessData(requirements.XmlReader, tempWelratorStorageData);

            return new InterfaceAccess(tempInterfaceAccessData);
        }


        protected TempInterfaceAccessData LoadTempInterfaceAccessData(XmlReader reader, TempSimaticStorageData tempWelratorStorageData)
        {
            // The preceding steps must leave the reader positioned on IAD; any other current
            // element name is rejected.
            if (reader.Name != "IAD")
                throw new IdentStorageManagerException("InterfaceAccess: reader not on IAD element");

            uint paramNum;
            // UInt32.TryParse fails for a missing attribute (the indexer yields null), an empty or
            // non-numeric value, a negative value such as -1, or anything above 4294967295, so
            // each of these throws.
            if (!UInt32.TryParse(reader["PN"], out paramNum))
                throw new IdentStorageManagerException("InterfaceAccess: parameter number not valid.");

            uint relOffset;
            if (!UInt32.TryParse(reader["RO"], out relOffset))
                throw new IdentStorageManagerException("InterfaceAccess: relative offset not valid.");

            // The reader is advanced only after both attributes are read, because the indexer
            // returns attributes of the current node only.
            ReadToNextElement(reader);

            // The constructor takes relOffset before paramNum, the reverse of the order in which
            // they are read.
            return new TempInterfaceAccessData(relOffset, paramNum, tempWelratorStorageData);
        }
    }

    /// <summary>
    /// Defines the reader for ident data.
    /// </summary>
    internal class InterfaceAccessXmlStorageReader_V15 : WelratorStorageXmlStorageReader_V15
    {
        public static readonly InterfaceAccessXmlStorageReader_V15 Instance = new InterfaceAccessXmlStorageReader_V15();

        protected InterfaceAccessXmlStorageReader_V15()
        {
        }

        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            TempIdentData               tempIdentData              = LoadTempIdentData(requirements.XmlReader);
            // Unlike V14, the type string serializer from the requirements is passed to the
            // operand and storage steps.
            TempOperandData             tempOperandData            = LoadTempOperandData(requirements.XmlReader, tempIdentData, requirements.ImTypeStringSerializer);
            TempStorageData             tempStorageData            = LoadTempStorageData(requirements.XmlReader, tempOperandData);
            TempSimaticStorageData      tempWelratorStorageData     = LoadTempWelratorStorageData(requirements.XmlReader, tempStorageData, requirements.ImTypeStringSerializer);
            TempInterfaceAccessData     tempInterfaceAccessData    = LoadTempInterfaceAccessData(requirements.XmlReader, tempWelratorStorageData);
            
            return new InterfaceAccess(tempInterfaceAccessData);
        }


        /// <summary>
        /// Same checks as the V14 version: IAD must be the current element, PN and RO must parse as
        /// uint, and the reader advances only once both have been read.
        /// </summary>
        protected TempInterfaceAccessData LoadTempInterfaceAccessData(XmlReader reader, TempSimaticStorageData tempWelratorStorageData)
        {
            if (reader.Name != "IAD")
                throw new IdentStorageManagerException("InterfaceAccess: reader not on IAD element");

            uint paramNum;
            if (!UInt32.TryParse(reader["PN"], out paramNum))
                throw new IdentStorageManagerException("InterfaceAccess: parameter number not valid.");
                        
            uint relOffset;
            if (!UInt32.TryParse(reader["RO"], out relOffset))
                throw new IdentStorageManagerException("InterfaceAccess: relative offset not valid.");

            ReadToNextElement(reader);

            TempInterfaceAccessData tempInterfaceAccessData = new TempInterfaceAccessData(relOffset, paramNum, tempWelratorStorageData);

            return tempInterfaceAccessData;
        }
    }
}
