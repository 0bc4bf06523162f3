using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    ///     Provides access to the attributes of F-Blocks. This is mainly for diagnostics.
    /// </summary>
    public interface IFOnlineBlock : IFOnlineObject
    {
        /// <summary>
        ///     Gets the code modified time stamp.
        /// </summary>
        /// <value>The code modified time stamp.</value>
        DateTime CodeModifiedTimeStamp { get; }

        /// <summary>
        ///     Gets the producer of the block (e.g. authoring tool).
        /// </summary>
        string Producer { get; }

        /// <summary>
        /// Gets the family of the block instance (e.g. String or User48)
        /// </summary>
        string Family { get; }

        /// <summary>
        ///     Gets the number of this block.
        /// </summary>
        int Number { get; }

        /// <summary>
        ///     Gets or sets the crc.
        /// </summary>
        uint CheckSum { get; set; }

        /// <summary>
        ///     Gets the language of this block.
        /// </summary>
        ProgrammingLanguage Language { get; }

        /// <summary>
        ///     Gets the type of this block.
        /// </summary>
        BlockClass BlockType { get; }

        /// <summary>
        ///     Indicates whether a specific block is already existing. A specific block exists when at least one of its
        ///     subroutine calls is metal (FB) or an Call Subroutine (OB).
        /// </summary>
        bool IsSpecificBlockExisting { get; }

        /// <summary>
        /// Gets or sets the compile signature.
        /// <remarks> Deprecated. Use FBlockIdentity </remarks>
        /// </summary>
        /// <value>
        /// The compile signature.
        /// </value>
        ulong CompileSignature { get; set; }

        /// <summary>
        ///     Gets or sets the F block identity.
        /// </summary>
        /// <value>
        ///     The F block identity.
        /// </value>
        FBlockIdentity FBlockIdentity { get; set; }

        /// <summary>
        ///     Gets or sets the block failsafe if r hash.
        /// </summary>
        /// <value>
        ///     The block failsafe if r hash.
        /// </value>
        byte[] BlockFailsafeIfrHash { get; set; }

        /// <summary>
        /// Gets or sets the functional signature.
        /// <remarks> Deprecated. Use FBlockIdentity.FunctionalSignature </remarks>
        /// </summary>
        int FunctionalSignature { get; set; }

        /// <summary>
        /// Gets or sets the unsigned 64 bit  functional signature.
        /// <remarks> Deprecated. Use FBlockIdentity.FunctionalSignature64 </remarks>
        /// </summary>
        /// <value>
        /// The functional signature64.
        /// </value>
        ulong FunctionalSignature64 { get; set; }

        /// <summary>
        ///     Gets or sets the interface signature.
        ///     <remarks> Deprecated. Use <see cref="FBlockIdentity" /> </remarks>
        /// </summary>
        uint InterfaceSignature { get; set; }

        /// <summary>
        /// Gets or sets the propagation signature.
        /// <remarks> Deprecated. Use <see cref="FBlockIdentity" /> </remarks>
        /// </summary>
        /// <value>
        /// The propagation signature.
        /// </value>
        int PropagationSignature { get; set; }

        /// <summary>
        ///     Gets or sets the rid of corresponding ctrl1 i db.
        /// </summary>
        /// <value>
        ///     The rid of corresponding ctrl 1 i db.
        /// </value>
        uint RidOfCorrespondingCtrl1IDb { get; set; }

        /// <summary>
        ///     Gets or sets the operand usage signature.
        /// </summary>
        /// <value>
        ///     The operand usage signature.
        /// </value>
        IList<uint> FailsafeOptiAndCodeCrc { get; set; }

        /// <summary>
        /// Folder id used to place the block on upload; read-only despite the Get prefix.
        /// </summary>
        int GetUploadRelevantParentFolderId { get; }

        /// <summary>
        ///     Gets or sets the global tree storage which represents online content of block.
        /// </summary>
        /// <remarks>Has nothing to do with old Evaluable Core Format Evaluable Core Storage which is required un upload</remarks>
        byte[] GlobalTreeStorage { get; set; }

        /// <summary>
        ///     Gets or sets the name lookup data.
        /// </summary>
        /// <remarks>
        ///     A block that was already in the plc before new <see cref="IFBlockCreationClassificationHandler"/> implementation or
        ///     was not in devices archive
        ///     could not have correct values for this properties.
        /// 
        /// </remarks>
        byte[] OldBlockNameLookupData { get; set; }

        /// <summary>
        ///     Gets or sets the original name lookup data.
        /// </summary>
        /// <remarks>
        ///     A block that was already in the plc before new <see cref="IFBlockCreationClassificationHandler"/> implementation or
        ///     was not in devices archive
        ///     could not have correct values for this properties.
        /// 
        /// </remarks>
        byte[] OldOriginalBlockNameLookupData { get; set; }

        /// <summary>
        /// Logical content storage of block in plc
        /// </summary>
        byte[] PlainTreeStorage { get; set; }

        /// <summary>
        /// Gets or sets the functional signature storage.
        /// This byte array stores functional signature itself and all features compensating an interface change. 
        /// </summary>
        byte[] FunctionalSignatureStorage { get; set; }

        /// <summary>
        /// Gets or sets the functional signature compensation storage.
        /// This byte array stores all features compensating an interface change. 
        /// </summary>
        byte[] FunctionalSignatureCompensationStorage { get; set; }

        /// <summary>
        ///     The CodedTreeStorage
        /// </summary>
        byte[] CodedTreeStorage { get; set; }

        /// <summary>
        ///     The CompilerBlockVersion
        /// </summary>
        byte[] CompilerBlockVersion { get; set; }

        /// <summary>
        ///     Gets or sets the length for crc calculation.
        /// </summary>
        /// <value>BufferLenForCrcCalculation</value>
        int BufferLenForCrcCalculation { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether [hide in plc editor].
        /// </summary>
        bool HiddenFromUser { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether [is relevant for simple tag creation]. Wired value: OpensWithoutCreationOfTagsForSimpleAccess
        /// </summary>
        /// <remarks>
        ///     Name is NOT a typo. The logic is inverted as the attribute was given the wrong name initially (copied from ATS)
        /// </remarks>
        // ReSharper disable once CSharpWarnings::CS1591
        bool OpensWithoutCreationOfTagsForSimpleAccess { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether [relevant for certification].
        /// </summary>
        bool RelevantForCertification { get; set; }

        /// <summary>
        /// Gets or sets the compile time used for calculating the KHP relevant CRCs.
        /// </summary>
        DateTime KhpCompileTimeOfPlain { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the KHP-store is consistent to the plain evaluable core format (i.e. evaluable core storage).
        /// </summary>
        /// <value>
        /// <c>true</c> if KHP-store is consistent to plain evaluable core format; otherwise, <c>false</c>.
        /// </value>
        bool KhpStoreConsistent { get; set; }

        /// <summary>
        ///     Gets or sets the size of the local data.
        /// </summary>
        uint LocalDataByteSize { get; set; }

        /// <summary>
        ///     Gets whether the name of the block has been overwritten or not.
        /// </summary>
        bool HasOverwrittenOriginalBlockName { get; set; }

        /// <summary>
        ///     Gets or sets the original name of the block. This name is used for the generation of
        ///     instance data block names and references within the failsafe program.
        /// </summary>
        string OriginalBlockName { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether [is in test library type]. This is a TRUE for library blocks which are
        ///     used in a test environment.
        /// </summary>
        /// <value>
        ///     <c>true</c> if [is in test library type]; otherwise, <c>false</c>.
        /// </value>
        bool IsInTestLibraryType { get; set; }

        /// <summary>
        /// Gets the unique online name of this block. This name represents the offset in the whole lookup table storage.
        /// The default name consists of the name space, this block number, and this block type.
        /// </summary>
        string UniqueOnlineName { get; }

        /// <summary>
        ///     Deletes the specific block (metal) of this block, e.g. R_TRIG standard function block. This only works for
        ///     <see cref="IFOnlineFb" /> blocks.
        /// </summary>
        void DeleteSpecificBlockIfAvailable();

        /// <summary>
        ///     Refreshes the cached header of this block.
        /// </summary>
        void RefreshCachedHeader();
    }
}
