using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Factories
{
    /// <summary>
    /// Provides methods to create different online block types.
    /// </summary>
    public interface IBlockFactory
    {
        /// <summary>
        /// Creates an online block from the given block access
        /// </summary>
        IFOnlineBlock CreateFOnlineBlock(IFOnlineAccessProxy accessProxy);

        /// <summary>
        /// Creates an online object from the given block access
        /// </summary>
        IFOnlineObject CreateFOnlineObject(IFOnlineAccessProxy accessProxy);

        /// <summary>
        /// Creates an online user defined type from the given block access
        /// </summary>
        IFOnlineUdt CreateFOnlineUdt(IFOnlineAccessProxy accessProxy);

        /// <summary>
        /// Creates a failsafe control object and injects the given block access.
        /// </summary>
        /// <param name="blockAccessProxy"></param>
        /// <returns>Failsafe control object</returns>
        IFailsafeControl CreateFailsafeControl(IFOnlineAccessProxy blockAccessProxy);

        /// <summary>
        /// Creates a failsafe runtime group object and injects the given block access.
        /// </summary>
        /// <param name="accessProxy"></param>
        /// <returns>Failsafe runtime group object</returns>
        IFailsafeRuntimeGroup CreateFailsafeRuntimeGroup(IFOnlineAccessProxy accessProxy);

        /// <summary>
        /// Creating an empty FProgramInfo to be overwritten from plc
        /// </summary>
        /// <returns></returns>
        IFailsafeProgramInfo CreateFailsafeProgramInfo();

        /// <summary>
        /// Creates an empty rtgData
        /// </summary>
        /// <returns></returns>
        IFailsafeRtgData CreateFailsafeRtgData();

        /// <summary>
        /// Try to decorate the IFOnlineObject with failsafe-specific information.
        /// </summary>
        /// <param name="onlineObject">The online object to decorate</param>
        /// <param name="decoratedObject">The decorator object</param>
        /// <typeparam name="T">The decorator object type.</typeparam>
        /// <returns></returns>
        bool TryDecorateOnlineObject<T>(IFOnlineObject onlineObject, out T decoratedObject) where T : class, IFOnlineObject;
    }
}
