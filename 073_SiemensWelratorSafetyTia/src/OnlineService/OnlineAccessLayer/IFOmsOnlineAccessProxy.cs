/*
 * Block-level properties read and written through an OMS online object: signatures of differing
 * widths, several raw byte-array storages, a CRC buffer length, flags for visibility, FIO status
 * block and certification, and plain structure info fields. Every member except UniqueOnlineName
 * has both a getter and a setter.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer
{
    internal interface IFOmsOnlineAccessProxy
    {
        /// <summary>
        /// The three signatures use different widths: 64-bit unsigned, 32-bit unsigned and 32-bit
        /// signed, so keep the types when copying between them.
        /// </summary>
        ulong CompileSignature { get; set; }

        uint InterfaceSignature { get; set; }

        int PropagationSignature { get; set; }

        /// <summary>
        /// Raw storages are carried as byte arrays whose layout this interface does not interpret.
        /// </summary>
        byte[] GlobalTreeStorage { get; set; }

        byte[] OldBlockNameLookupData { get; set; }

        byte[] OldOriginalBlockNameLookupData { get; set; }

        byte[] PlainTreeStorage { get; set; }

        byte[] FunctionalSignatureStorage { get; set; }

        byte[] FunctionalSignatureCompensationStorage { get; set; }

        byte[] CodedTreeStorage { get; set; }

        byte[] CompilerBlockVersion { get; set; }

        /// <summary>
        /// Signed int; nothing in the type rules out negative or larger-than-buffer values, so
        /// setters should keep it within the buffer in use.
        /// </summary>
        int BufferLenForCrcCalculation { get; set; }

        bool HiddenFromUser { get; set; }

        bool IsFioStatusBlock { get; set; }

        /// <summary>
        /// Hardware signature recorded when the FIO status block was generated; its type is held
        /// separately in FioStatusBlockHardwareSignatureType as an int.
        /// </summary>
        uint FioStatusBlockHardwareSignatureDuringGeneration { get; set; }

        bool OpensWithoutCreationOfTagsForSimpleAccess { get; set; }

        bool RelevantForCertification { get; set; }

        /// <summary>
        /// <see langword="this[out] ulong" /> PlainStructureInfo.FunctionalSignature64
        /// </summary>
        ulong FunctionalSignature64 { get; set; }

        /// <summary>
        /// <see langword="this[out] DateTimeWrapper" /> PlainStructureInfo.KhpCompileTimeOfPlain
        /// </summary>
        System.DateTime KhpCompileTimeOfPlain { get; set; }

        /// <summary>
        /// <see langword="this[out] bool" /> PlainStructureInfo.KhpStoreConsistent
        /// </summary>
        bool KhpStoreConsistent { get; set; }

        /// <summary>
        /// <see langword="this[out] uint" /> PlainStructureInfo.LocalDataByteSize
        /// </summary>
        uint LocalDataByteSize { get; set; }

        /// <summary>
        /// <see langword="this[out] StringWrapper" /> PlainStructureInfo.OriginalBlockName
        /// </summary>
        string OriginalBlockName { get; set; }

        /// <summary>
        /// <see langword="this[out] bool" /> PlainStructureInfo.HasOverwrittenOriginalBlockName
        /// </summary>
        bool HasOverwrittenOriginalBlockName { get; set; }

        /// <summary>
        /// <see langword="this[out] bool" /> PlainStructureInfo.IsInTestLibraryType
        /// </summary>
        bool IsInTestLibraryType { get; set; }

        /// <summary>
        /// <see langword="this[ref] string" /> PlainStructureInfo.UniqueOnlineName
        /// </summary>
        string UniqueOnlineName { get; }

        /// <summary>
        /// Int companion of FioStatusBlockHardwareSignatureDuringGeneration; no enum constrains its
        /// range.
        /// </summary>
        int FioStatusBlockHardwareSignatureType { get; set; }

        /// <summary>
        /// PlainStructureInfo.CanSimulatePlcSimCommunication
        /// </summary>
        ushort CanSimulatePlcSimCommunication { get; set; }
    }
}
