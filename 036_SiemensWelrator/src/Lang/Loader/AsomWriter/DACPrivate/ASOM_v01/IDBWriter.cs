namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01
{
    /// <summary>
    /// Writes a data block's part of the AS object model (version 1).
    /// </summary>
    public interface IDBWriter : IBlockWriter
    {
        IDataAccessResult SetAccessBlocked(ushort accessBlocked);

        IDataAccessResult SetClassicRetain(bool retain);

        IDataAccessResult SetInitialChanged(bool initialChanged);

        IDataAccessResult SetReadOnly(bool readOnly);

        IDataAccessResult SetStructureModified(ulong structureSignature);

        /// <summary>The initial values of the block, by memory area, with the structure they are laid out by.</summary>
        IDataAccessResult SetValueInitial(uint structureRid, uint blockRid, ulong substituteId, byte[] initialClassic, byte[] initialRetain, byte[] initialVolatile);

        IDataAccessResult SetValueInitialDelta(System.Collections.Generic.IReadOnlyList<byte> delta);
    }
}
