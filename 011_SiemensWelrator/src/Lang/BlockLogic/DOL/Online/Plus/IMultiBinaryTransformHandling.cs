using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// Provides access to contained PlusBinaries. It allows to 
    /// obtain the information which binaries are available and
    /// e.g. gives access to all contained artifacts.
    /// </summary>
    public interface IMultiBinaryTransformHandling
    {
        /// <summary>
        /// Returns true, if this block has a plus binary of the desired type
        /// </summary>
        bool HasBinary(PlusBinaryType plusBinaryType);

        /// <summary>
        /// Returns the request artifact of the desired binary, if available
        /// </summary>
        byte[] GetBinaryArtifact(PlusBinaryType plusBinaryType, PlusBinaryArtifacts plusBinaryArtifactType);

        /// <summary>
        /// Retuns the active binary of this block.
        /// </summary>
        PlusBinaryType GetActiveBinaryType();

        /// <summary>
        /// Returns all available passive binaries of this block.
        /// </summary>
        PlusBinaryType[] GetPassiveBinaryTypes();
    }

    /// <summary>
    /// Available types of binary artifacts.
    /// </summary>
    public enum PlusBinaryArtifacts
    {
        /// <summary>
        /// undefined artifact.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Artifact that contains the mc7 plus family key.
        /// </summary>
        FamilyKey,

        /// <summary>
        /// Artifact that contains the mc7 plus code.
        /// </summary>
        Mc7plusData,

        /// <summary>
        /// Artifact that contains the compare and symbol table.
        /// </summary>
        OptimizationInfoData,

        /// <summary>
        /// Artifact that contains the SM4F0x data.
        /// </summary>
        ClosedImmediateData,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Code = 5,
        EncryptedLongConstantsData = 6,
        Mc7PlusData = Mc7plusData,
        None = 7,
        OptimizeInfo = 8,
    }

    /// <summary>
    /// For each binary type and artifact a unique index exists that can be sent
    /// to the backend instead of the whole key and value.
    /// </summary>
    public enum PlusBinaryArtifactIndex : uint
    {
        /// <summary>
        /// undefined index.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Each target family uses its own block of indices: Plc starts at 0x80000001, Sim at
        /// 0x80000011 and VPlc at 0x80000021. Members follow the order of PlusBinaryArtifacts, so
        /// Sim's Mc7plusData index is 0x80000012.
        /// </summary>
        PlcFamilyKey = 0x80000001,
        PlcMc7plusDataKey,
        PlcOptimizationInfoDataKey,
        PlcClosedImmediateDataKey,

        /// <summary>
        /// Reordering or inserting members shifts every implicit value after it, which changes the
        /// indices sent to the backend.
        /// </summary>
        SimFamilyKey = 0x80000011,
        SimMc7plusDataKey,
        SimOptimizationInfoDataKey,
        SimClosedImmediateDataKey,

        VPlcFamilyKey = 0x80000021,
        VPlcMc7plusDataKey,
        VPlcOptimizationInfoDataKey,
        VPlcClosedImmediateDataKey,
    }
}
