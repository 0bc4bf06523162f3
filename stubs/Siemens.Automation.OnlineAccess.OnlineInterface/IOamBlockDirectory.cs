// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface IOamBlockDirectory, as the PLC languages name it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamBlockDirectory
    {
        /// <summary>Reads the list of the blocks on the device again (only the changes since the last read); 0 where it succeeded, else an error code.</summary>
        int SmartReadSnapshot();

        /// <summary>A new, empty collection of filters for <see cref="Filter"/>.</summary>
        IBlockFilterCollection CreateBlockFilterCollection();

        /// <summary>The blocks of the list that the filters select (all where none are given).</summary>
        IOamBlockCollection Filter(IBlockFilterCollection filters, OamFilterFlags flags);

        /// <summary>Reads the block from the device into <paramref name="block"/>; 0 where it succeeded, else an error code.</summary>
        int Read(OamBlockType type, int number, OamBlockLocation location, OamBlockReadFlags flags, ref IOamBlock block);

        /// <summary>Deletes the block on the device; 0 where it succeeded, else an error code.</summary>
        int Delete(OamBlockType type, int number, OamBlockLocation location);

        /// <summary>Whether the blocks read before still stand as they are on the device (with the blocks the CPU created where asked).</summary>
        bool IsUpToDate(IOamBlockCollection blocks, bool enableCpuCreatedBlockSearch);

        /// <summary>Reads the blocks that the filters select into <paramref name="blocks"/> again; 0 where it succeeded, else an error code.</summary>
        int Update(ref IOamBlockCollection blocks, IBlockFilterCollection filters, OamFilterFlags flags);

        /// <summary>Whether the block is in the list at the location.</summary>
        bool IsPresent(OamBlockType type, int number, OamBlockLocation location);
    }
}
