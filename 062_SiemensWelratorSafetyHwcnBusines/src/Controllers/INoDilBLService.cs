namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Controllers
{
    /// <summary>
    /// Business logic nodil interface to load and unload
    /// </summary>
    internal interface INoDilBLService
    {
        /// <summary>
        /// Loads the service.
        /// </summary>
        /// <returns> 
        /// Return TRUE if the service is loaded. Otherwise FALSE.
        /// </returns>
        bool LoadService();

        /// <summary>
        /// Unloads the service.
        /// </summary>
        /// <returns> 
        /// Return TRUE if the service is unloaded. Otherwise FALSE.
        /// </returns>
        bool UnloadService();
    }
}
