using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The interface for all code blocks on plus, like FCPlus, FBPlus, OBPlus.
    /// </summary>
    [PublicUse]
    public interface IPlusLoadableCodeBlockBinary : IPlusLoadableBinary
    {
        /// <summary>
        /// Gets the MC7plus of a connection for the selected binary type
        /// </summary>
        byte[] GetMC7Plus(PlusBinaryType binaryType = PlusBinaryType.Plc);

        /// <summary>
        /// Sets the MC7plus of a connection for the selected binarytype
        /// </summary>
        void SetMC7Plus(byte[] mc7Plus, PlusBinaryType binaryType = PlusBinaryType.Plc);

        /// <summary>
        /// Get the length of the MC7Plus
        /// </summary>
        int MC7PlusLength { get; }

        /// <summary>
        /// Get the immediate long table
        /// </summary>
        byte[] ImmediateLongTable { get; }

        /// <summary>
        /// Gets the closed immediate long table for the selected binarytype
        /// </summary>
        byte[] GetClosedImmediateLongTable(PlusBinaryType binaryType = PlusBinaryType.Plc);

        /// <summary>
        /// Gets the optimize info of a connection for a selected binary type
        /// </summary>
        byte[] GetOptimizeInfo(PlusBinaryType binaryType = PlusBinaryType.Plc);

        /// <summary>
        /// Sets the optimize info of a connection for a selected binary type
        /// </summary>
        void SetOptimizeInfo(byte[] optimizeInfo, PlusBinaryType binaryType = PlusBinaryType.Plc);

        /// <summary>
        /// Gets the own signature (engineering version)
        /// </summary>
        byte[] OwnSignature { get; }

        /// <summary>
        /// Gets the callee list
        /// </summary>
        byte[] CalleeList { get; }

        /// <summary>
        /// Gets the number of penalty bytes caused by DB accesses
        /// </summary>
        int PenaltyBytes { get; }

        /// <summary>
        /// Gets the version of the informations for online debug
        /// </summary>
        System.Version BlockDebugInformationVersion { get; set; }

        /// <summary>
        /// Gets informations for online debug
        /// </summary>
        CoreXmlBlob BlockDebugInformation { get; set; }

        /// <summary>
        /// Returns the number of bytes of the local nena data (interface section)
        /// </summary>
        int LocalNenaDataLength { get; set; }

        /// <summary>
        /// Returns the number of bytes of the local classic data (interface section)
        /// </summary>
        int LocalClassicDataLength { get; set; }

        /// <summary>
        /// Gets the family key
        /// </summary>
        byte[] GetFamilyKey(PlusBinaryType binaryType = PlusBinaryType.Plc);

        /// <summary>
        /// Sets the family key
        /// </summary>
        void SetFamilyKey(byte[] familyKey, PlusBinaryType binaryType = PlusBinaryType.Plc);

        /// <summary>
        /// Sets the informations like ImmediateLongTable, OwnSignature, CalleeList and PenaltyBytes at function import
        /// </summary>
        /// <returns>false if at least one provided information is inconsistent (e.g. byte array with length 0). Nothing will be imported</returns>
        bool SetCommonBinaryData(byte[] immediateLongTable, byte[] ownSignature = null, byte[] calleeList = null, int penaltyBytes = -1);

        /// <summary>
        /// Sets the informations like MC7Plus, ClosedImmediateLongTable, OptimizeInfo and FamilyKey
        /// </summary>
        /// <returns>false if at least one provided information is inconsistent (e.g. byte array with length 0). Nothing will be imported</returns>
        bool SetDependentBinaryData(byte[] mc7Plus, byte[] closedImmediateLongTable, byte[] optimizeInfo, byte[] familyKey, PlusBinaryType binaryType = PlusBinaryType.Plc);

        /// <summary>
        /// Sets the callee list of data blocks
        /// </summary>
        bool SetCalleeListData(byte[] calleeListData);

        /// <summary>
        /// Set the unencrypted length of the code (length of the header)
        /// </summary>
        void SetUnencryptedCodeBinaryLength(ulong codeLength);

        /// <summary>
        /// Get the unencrypted length of the binary
        /// </summary>
        ulong GetUnencryptedCodeBinaryLength();

        /// <summary>
        /// Set the program block name offset in core
        /// </summary>
        void SetBlockNameOffset(int blockNameOffset);

        /// <summary>
        /// Get the program block name offset in core
        /// </summary>
        int GetBlockNameOffset();
    }
}
