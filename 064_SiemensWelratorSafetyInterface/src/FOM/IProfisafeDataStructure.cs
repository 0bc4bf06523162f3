using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Provides index information of the channels within a profisafe data structure.
    /// </summary>
    public interface IProfisafeDataStructure
    {
        /// <summary>
        /// Gives the position of the channel that matches the criteria inside the structure.
        /// </summary>
        uint IndexOf(ICoverChannelCriteria coverChannelCriteria);

        /// <summary>
        /// Index of the qualifier byte for a channel; the overload below also takes the criteria of
        /// the input cover.
        /// </summary>
        uint QualifierByteIndexOf(ICoverChannelCriteria coverChannelCriteria);

        uint QualifierByteIndexOf(ICoverChannelCriteria coverChannelCriteria, ICoverCriteria inputCoverCriteria);
    }
}
