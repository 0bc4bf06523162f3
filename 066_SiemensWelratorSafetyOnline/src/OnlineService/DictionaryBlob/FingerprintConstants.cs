namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    /// <summary>
    /// This class holds all relevant constants for the fingerprint in one place.
    /// They will be used for both, the plc-client, which is writing the xml into the PLC, and on the PLC in the FOM enginee to read the fingerprints.
    /// </summary>
    public static class FingerprintConstants
    {
        /// <summary>
        /// The name of the element which contains all entity elements. Read/Write of the all fingerprints
        /// </summary>
        public const string ProviderIdAndFingerprintsElementName = "FailsafeFingerprints";

        /// <summary>
        /// Name of the element inside the &lt;FailsafeFingerprints&gt; Element used to Read/Write fingerprints.
        /// Every fingerprint enclosed by the XML Element will be assigned to the FB/UDT with the same id.
        /// Read/Write of the name of the fingerprint
        /// </summary>
        public const string FingerprintElementName = "FailsafeFingerprint";

        /// <summary>
        /// Entity name of blocks, used for Read/Write of the blockname
        /// </summary>
        public const string BlockEntity = "Block";

        /// <summary>
        /// Id of the entity element which holds the id of the FB/UDT. Used to Read/Write of the blocks/udts
        /// </summary>
        public const string EntityId = "Id";

        /// <summary>
        /// This is the attribute name for an FB signature
        /// </summary>
        public const string AttributeId = "Id";

        /// <summary>
        /// The name of an attribute containing all data (Crc, FunctionalSignature, IsFCompliant).
        /// Read/Write of the whole content of the Attribute is used 
        /// </summary>
        public const string DataAttribute = "Data";

        /// <summary>
        /// This is pattern used for xml parsing. The Crc Value is thereby part of the &lt;DataAttribute&gt; attribute
        /// Read/Write of the Crc value inside the data attribute.
        /// </summary>
        public const string CrcAttributeName = "Crc";

        /// <summary>
        /// This is pattern used for xml parsing. The FunctionalSignature Value is thereby part of the &lt;DataAttribute&gt; attribute.
        /// Read/Write of the FunctionalSignature value inside the data attribute.
        /// </summary>
        public const string FunctionalSignatureAttributeName = "FunctionalSignature";

        /// <summary>
        /// This is pattern used for xml parsing. The FCompliant Value is thereby part of the &lt;DataAttribute&gt; attribute.
        /// Read/Write of the FCompliant value inside the data attribute.
        /// </summary>
        public const string FCompliantAttributeName = "FCompliant";

        /// <summary>
        /// This is pattern used for xml parsing. The BlockMainRole Value is thereby part of the &lt;DataAttribute&gt; attribute.
        /// Read/Write of the BlockMainRole value inside the data attribute.
        /// </summary>
        public const string BlockMainRoleAttributeId = "BlockMainRole";

        /// <summary>
        /// This is pattern used for xml parsing. The BlockOrigin Value is thereby part of the &lt;DataAttribute&gt; attribute.
        /// Read/Write of the BlockOrigin value inside the data attribute.
        /// </summary>
        public const string BlockOriginAttributeId = "BlockOrigin";

        /// <summary>
        /// This is pattern used for xml parsing. The BlockGroup Value is thereby part of the &lt;DataAttribute&gt; attribute.
        /// Read/Write of the BlockGroup value inside the data attribute.
        /// </summary>
        public const string BlockGroupAttributeId = "BlockGroup";

        /// <summary>
        /// This is pattern used for xml parsing. The BlockName Value is thereby part of the &lt;DataAttribute&gt; attribute.
        /// Read/Write of the BlockName value inside the data attribute.
        /// </summary>
        public const string BlockNameAttributeId = "BlockName";

        /// <summary>
        /// This is the identifier of the decalaration expando attribute of the Function Block storing the crc value
        /// </summary>
        public const string CrcExpandoAttributeName = "Checksum";

        /// <summary>
        /// This is the identifier of the decalaration expando attribute of the Function Block storing the functional signature value
        /// </summary>
        public const string FunctionalSignatureExpandoAttributeName = "BlockChecksum";

        /// <summary>
        /// This is the identifier of the declaration expando attribute of the Function Block storing the announced failsafe intent.
        /// </summary>
        public const string BlockFailsafeIntent = "BlockFailsafeIntent";

        /// <summary>
        /// This is the identifier of the declaration expando attribute of the Function Block storing the folder signatures enclosed in one SysInfoDB.
        /// </summary>
        public const string FolderSignaturesAttributeName = "FolderSignatures";
    }
}
