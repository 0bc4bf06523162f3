using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Interface.FDriver
{
    /// <summary>
    /// This class generates standard F-Cover blocktype related names
    /// </summary>
    public interface ICoverBlockNameGenerator
    {
        /// <summary>
        /// Generates standard F-Cover FC name based on module, channel and direction
        /// </summary>
        /// <param name="fCommunication">Communication description</param>
        /// <returns></returns>
        string GetFCoverNameFor(IFCommunication fCommunication);


        /// <summary>
        /// Generates standard F-Cover FC name based on ICoverCriteria
        /// </summary>
        /// <param name="coverCriteria">Cover criteria that describes</param>
        /// <returns></returns>
        string GetFCoverNameFor(ICoverCriteria coverCriteria);

        /// <summary>
        /// Generates standard F-Cover IDB name based on module 
        /// </summary>
        /// <param name="module">Some module</param>
        /// <returns></returns>
        string GetUserrelevantCoverIdbNameFor(IFModule module);

        /// <summary>
        /// Generates standard F-Cover shadow IDB name based on module 
        /// </summary>
        /// <param name="module">Some module</param>
        /// <returns></returns>
        string GetShadowCoverIdbNameFor(IFModule module);

        /// <summary>
        /// Generates standard ChannelDriver multi instance name for given channel number
        /// </summary>
        /// <param name="channelNumber"></param>
        /// <returns></returns>
        string GetChannelDriverMultiInstanceNameFor(uint channelNumber);


        /// <summary>
        /// Generates standard ModuleDriver multi instance name for given direction number
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        string GetModuleDriverMultiInstanceNameFor(Direction direction);

        /// <summary>
        /// Generates standard QAnalogConvert multi instance name for given qAnalog number
        /// </summary>
        /// <param name="qAnalogNumber"></param>
        /// <returns></returns>
        string GetQAnalogConvertMultiInstanceNameFor(uint qAnalogNumber);

    }

    /// <summary>
    /// Creates an <see cref="ICoverBlockNameGenerator"/>
    /// </summary>
    public interface ICoverBlockNameGeneratorFactory
    {
        /// <summary>
        /// Creates <see cref="ICoverBlockNameGenerator"/>
        /// </summary>
        /// <returns></returns>
        ICoverBlockNameGenerator CreateCoverBlockNameGenerator();
    }
}
