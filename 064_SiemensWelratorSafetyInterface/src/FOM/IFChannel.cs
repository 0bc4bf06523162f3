using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents a channel of an F-Module. (Part of the F-I/O-Configuration)
    /// Channels of the same direction are located adjunct in the F-I/O-DB.
    /// The safety adress space is continuous over all channels.
    /// StartAdress and Length define the occupied area in the F-I/O-DB.
    /// QualifierStartAdress and QualifierLength define the occupied area in the Qualifier of the F-I/O-DB.
    /// </summary>
    public interface IFChannel : IHasFcpu, IFChannelAddressing, IFSubChannels, IFChannelType
    {
        /// <summary>
        /// Number of the channel. (Count begins by '1')
        /// </summary>
        uint ChannelNumber { get; }

        /// <summary>
        /// FModules to which the channel has its parent relationship.
        /// </summary>
        IFModule FModule{ get; }

        /// <summary>
        /// Helper for the driver concept related G.V.DC.SR37.D method
        /// </summary>
        ICoverChannel GetDriverConceptChannel();
    }

    /// <summary>
    /// Provides addressing characteristics of a channel
    /// </summary>
    public interface IFChannelAddressing
    {
        /// <summary>
        /// Start address of the bit area in the F-I/O-DB
        /// (Offset of the Channel Value)
        /// </summary>
        uint BitStartAddress { get; }

        /// <summary>
        /// Amount of occupied bits in the F-I/O-DB
        /// (Length of the Channel Value)
        /// </summary>
        uint BitLength { get; }

        /// <summary>
        /// Start address of the qualifier area in the F-I/O-DB
        /// (Offset of the Channel Qualifier)
        /// </summary>
        uint QualifierBitStartAddress { get; }

        /// <summary>
        /// Amount of qualifier bits in the F-I/O-DB for this Channel
        /// (Length of the Channel Qualifier)
        /// </summary>
        uint QualifierBitLength { get; }

        /// <summary>
        /// Returns the number of qualifiers to be expected in this channel.
        /// </summary>
        uint QualifierCount { get;  }

        /// <summary>
        /// Returns the subchannel index for a given address of a value in the F-I/O-DB, 
        /// where error happens (1 till QualifierStartAdress).
        /// The qualifier subchannel numbers starts beneath zero.
        /// </summary>
        /// <param name="qualifierBitAddress"></param>
        /// <returns></returns>
        byte GetSubChannelOfQualifierBitAddress(uint qualifierBitAddress);

        /// <summary>
        /// Checks, if the address is in Qualifier address range
        /// </summary>
        /// <param name="bitAddress"></param>
        /// <returns></returns>
        bool IsInQualifierRange(uint bitAddress);

        /// <summary>
        /// Checks, if the address is in Value address range
        /// </summary>
        /// <param name="bitAddress"></param>
        /// <returns></returns>
        bool IsInValueRange(uint bitAddress);
    }


    /// <summary>
    /// Can tell if it is an Input or not
    /// Can tell if it is an Output or not
    /// Can tell what data type it uses
    /// </summary>
    public interface IFChannelType : IHasFcpu
    {
        /// <summary>
        /// Is the Channel an input channel
        /// </summary>
        bool IsInput { get; }

        /// <summary>
        /// Is the Channel an output channel
        /// </summary>
        bool IsOutput { get; }

        /// <summary>
        /// Returns the DataType for a safety adress
        /// </summary>
        ProfisafeDataType DataType { get;  }
    }
}
