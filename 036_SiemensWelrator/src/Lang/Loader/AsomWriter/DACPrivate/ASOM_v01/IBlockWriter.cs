namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01
{
    /// <summary>
    /// Writes a block's part of the AS object model (version 1).
    /// </summary>
    public interface IBlockWriter : IASObjectSimpleWriter
    {
        IDataAccessResult SetAdditionalMACData(byte[] additionalMac);

        IDataAccessResult SetAutoNumbering(bool autoNumbering);

        /// <summary>The serial number the block is bound to (copy protection).</summary>
        IDataAccessResult SetBindingID(string bindingId);

        IDataAccessResult SetBindingMode(int bindingMode);

        IDataAccessResult SetBlockLanguage(ushort language);

        IDataAccessResult SetBlockNumber(ushort number);

        /// <summary>The IFRs of the block's body, by network.</summary>
        IDataAccessResult SetBodyDescription(System.Collections.Generic.Dictionary<uint, byte[]> bodyDescription);

        IDataAccessResult SetKnowhowProtectedMode(ushort mode);

        IDataAccessResult SetKnowhowProtectedPassword(byte[] password);

        IDataAccessResult SetOptimizeInfo(byte[] optimizeInfo);

        IDataAccessResult SetRuntimeModified(System.DateTime runtimeModified);

        IDataAccessResult SetTOblockSetNumber(int toBlockSetNumber);

        IDataAccessResult SetTypeInfo(byte[] typeInfo);

        IDataAccessResult SetUnlinked(bool unlinked);

        IDataAccessResult SetWorkingMemorySize(uint workingMemorySize);
    }
}
