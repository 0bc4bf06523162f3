using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
    /// <summary>
    /// Access the driver blocks and the driver schemata.
    /// </summary>
    internal interface IDriverBlocksService
    {
        /// <summary>
        /// Gets the corresponding driver schema for the given block identification.
        /// </summary>
        /// <param name="blockInformation">Description of the requested Block</param>
        /// <returns>The requested driver schema or null if the block attribute is FCDriver</returns>
        IDriverSchema GetDriverBlock(NamedBlockInformationBase blockInformation);

        /// <summary>
        /// Gets the corresponding driver schema for the given block identification.
        /// </summary>
        /// <param name="channelDriverBlockInformation">Description of the requested Block</param>
        /// <returns>The requested driver schema</returns>
        IDriverSchema GetDriverBlock(ChannelDriverBlockInformation channelDriverBlockInformation);
        
        /// <summary>
        /// Gets the corresponding driver schema for the given block identification.
        /// </summary>
        /// <param name="qAnalogConvertBlockInformation">Description of the requested Block</param>
        /// <returns>The requested driver schema</returns>
        /// <remarks>
        /// Special care to be handled for the driver schema of the QAnalogConvert block.
        /// Welrator.Safety.Interface.FOM.FBlockExtensions.FLibraryBlockExtension.GetDriverSchema(cpu) 
        /// will NOT work as the QAnalogConvert block is not FC10 based.
        /// For the usage of an instance: 
        ///     QAnalogConvertBlock => driverSchema => #ChannelMulti  
        ///     ChannelMulti => driverChannelInstance => Cover
        /// </remarks>
        IDriverSchema GetDriverBlock(QAnalogConvertBlockInformation qAnalogConvertBlockInformation);
    }
}
