using System;

using Siemens.Welrator.Safety.Model;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Automation.ObjectFrame.CoreMetaModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// IFBlock abstracts the pure access to the information of the underlying
    /// fail-safe block.
    /// </summary>
    /// <remarks>
    /// Everything FBlock specific at the moment considered should not live in
    /// the ifblock class itself but should be defined in seperated aspects
    /// which can be added by the user interface.
    /// </remarks>
    public interface IFBlock : IOfflineBlockBase, ICommonBlockBase,
                        IHasUnspecificCpu, IHasFcpu
    {
        /// <summary>
        /// Fail-safe aspects live in extensions rather than in the block type itself.
        /// </summary>
        IFBlockExtension FBlockExtension
        {
            get;
        }

        /// <summary>
        /// CRC and buffer length used for updating compile values.
        /// </summary>
        IBlockCrc BlockCrc
        {
            get;
        }

        /// <summary>
        /// Storage of the know-how protection data for this block.
        /// </summary>
        IKnowHowProtectionStorage KnowHowProtectionStorage { get;}

        /// <summary>
        /// Sets the password.
        /// </summary>
        /// <param name="passwordHash">The password hash.</param>
        void SetPassword(string passwordHash);

        /// <summary>
        /// Sets whether know-how protection is kept for the block.
        /// </summary>
        void SetKeepKnowHowProtection(bool enable);

        /// <summary>
        /// Gets the FBlock extension.
        /// </summary>
        /// <typeparam name="T">returns the extension of the given type</typeparam>
        /// <returns>The extension of the given type</returns>
        T GetFBlockExtension<T>() where T : class, IFBlockExtension;


        /// <summary>
        /// True when debug information is present for the block.
        /// </summary>
        bool HasDebugInfo
        {
            get;
        }

        /// <summary>
        /// Accesses the data for the debug info
        /// </summary>
        System.Xml.XmlDocument DebugInformation
        {
            get;
            set;
        }

        /// <summary>
        /// Accesses the know hot protection mode
        /// </summary>
        bool IsKnowHowProtected
        {
            get;
            set;
        }

        /// <summary>
        /// Determines what blocks are used by this block reference:
        /// </summary>
        /// <param name="blockReferenceTypes">Specifies which kinds and levels of links are to be followed.</param>
        /// <param name="readjustStoredData">Specifies whether readjust operation is to be performed on "used references" information in "compile storage".</param>
        /// <returns>Depending on the value of the parameter "blockReferenceTypes" a filled instance of the generic "IFBlockReferences"</returns>
        IFBlockReferences UsedReferences(BlockReferenceType blockReferenceTypes, bool readjustStoredData = false);

        /// <summary>
        /// Marks whether the block counts for certification.
        /// </summary>
        bool RelevantForCertification
        {
            get;
            set;
        }

        /// <summary>
        /// Binary of the block that can be loaded to the device.
        /// </summary>
        IBaseLoadableBinary LoadableBlockBinary
        {
            get;
        }

        /// <summary>
        /// Creates the block info if it is missing, then fills it from the block.
        /// </summary>
        void CheckIfExistsCreateAndUpdateBlockInfoFromBlock();

        /// <summary>
        /// Information for the compile storage: FSHWS + functional signatures of used F-blocks/UDTs + J45 FB library kernel version
        /// </summary>
        ulong CompileStorageFailsafeCompileSignature64 { get; set; }
        /// <summary>
        /// Builds the absolute name of the block.
        /// </summary>
        /// <returns></returns>
        string AbsoluteName { get; }

        /// <summary>
        /// Number of bytes taken into the CRC calculation; it has the same name as the member of
        /// IBlockCrc.
        /// </summary>
        int BufferLenForCrcCalculation
        {
            get;
            set;
        }

        /// <summary>
        /// Tries the get version GUID of the source typology library in string.empty (not null) if the block doesn't have given information
        /// </summary>
        /// <returns><c>true</c> if the block has this information, <c>false</c> otherwise</returns>
        bool TryGetVersionGuidOfLibraryBlock(out System.Guid guid);

        /// <summary>
        /// Tries the get type GUID of the source typology library in string.empty (not null) if the block doesn't have given information
        /// </summary>
        /// <returns><c>true</c> if the block has this information, <c>false</c> otherwise</returns>
        bool TryGetTypeGuidOfLibraryBlock(out System.Guid guid);

        /// <summary>
        /// Fhw without Optimization
        /// </summary>
        uint FhwsConvert { get; set; }

        /// <summary>
        /// sets or gets KnowHowProtection Consistent indicator
        /// </summary>
        bool KhpStoreConsistent { get; set; }

        /// <summary>
        /// Get CompileTime when KhP was compiled
        /// </summary>
        System.DateTime KhpCompileTimeOfPlain { get; set; }

        /// <summary>
        /// Number of bytes from DB declaration in byte
        /// </summary>
        uint LocalDataByteSize { get; set; }

        /// <summary>
        /// Gets the block hash code
        /// </summary>
        /// <returns>HashCode</returns>
        int GetIfrHashCode();

        /// <summary>
        /// Compiles this instance.
        /// </summary>
        /// <returns>Success of compilation process</returns>
        bool Compile();

        /// <summary>
        /// Is the block a 'fail-safe object containing program' or not?
        /// </summary>
        /// <returns>FB, FC, (in future UDT, DB)</returns>
        bool IsFob
        {
            get;
        }

        /// <summary>
        /// Upgrades the fail-safe block to the current internal block version, if required.
        /// </summary>
        void UpgradeBlockIfRequired();

        /// <summary>
        /// The fingerprint members are stored side by side as plain numbers with no checks in this
        /// interface.
        /// </summary>
        uint BlockFingerprintChecksum
        {
            get; set;
        }

        int BlockFingerprintBlockGroup
        {
            get; set;
        }

        int BlockFingerprintBlockMainRole
        {
            get; set;
        }

        int BlockFingerprintBlockNameType
        {
            get; set;
        }

        int BlockFingerprintBlockOrigin
        {
            get; set;
        }

        /// <summary>
        /// Block is Library Block and is TypeLibElement with Coded
        /// </summary>
        bool LibraryBlockInfoIsTypeLibElementithCoded
        {
            get; set;
        }

        /// <summary>
        /// Signature data of the compile storage kept as a string.
        /// </summary>
        string CompileStorageBSignaturePersistence
        {
            get; set;
        }

        /// <summary>
        /// The compile storage blobs hold serialized XML for the plain tree and the functional
        /// signatures.
        /// </summary>
        CoreXmlBlob CompileStoragePlainTreeStorage { get; set; }

        CoreXmlBlob CompileStorageFunctionalSignatureStorage { get; set; }

        CoreXmlBlob CompileStorageFunctionalSignatureCompensationStorage { get; set; }

        /// <summary>
        /// Storage location for the coded tree
        /// </summary>
        CoreXmlBlob CompileStorageCodedTreeStorage { get; set; }


        /// <summary>
        /// Storage location for compiler block version information
        /// </summary>
        CoreXmlBlob CompileStorageCompilerBlockVersion { get; set; }

        /// <summary>
        /// Gets the FBlockInfoExtension for saving information, which the compiler cannot provide
        /// </summary>
        /// <returns>
        /// The <see cref="IFBlockInfoExtension"/>
        /// </returns>
        IFBlockInfoExtension GetFBlockInfoExtension();
    }
}
