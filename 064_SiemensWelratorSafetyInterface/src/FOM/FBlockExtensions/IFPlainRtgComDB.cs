namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Type specializationsdefinition of interface IFPlainBlock for runtime group communication data blocks.
    /// </summary>
    public interface IFPlainRtgComDB : IFPlainBlock<IFCodedRtgComDB>, IFUserBlock, IFRuntimeGroupComBlock, IFHasDataBlock
    {
        /// <summary>
        /// Changes the block into a plain source data block.
        /// </summary>
        IFPlainSourceDb ChangeToFPlainSourceDb();

        /// <summary>
        /// Provides access to the associated runtime group communication.
        /// </summary>
        IFRuntimegroupCommunication RuntimegroupCommunication { get; }

        /// <summary>
        /// True if there is an associated runtime group communication. Otherwise false.
        /// </summary>
        bool HasRuntimegroupCommunication { get; }
    }
}
