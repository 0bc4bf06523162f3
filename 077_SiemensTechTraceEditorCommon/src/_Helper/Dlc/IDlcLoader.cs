using System;

namespace Siemens.TechTrace.Editor.Common._Helper.Dlc
{
    /// <summary>
    /// DLC loader interface.
    /// </summary>
    interface IDlcLoader: IDisposable
    {
        /// <summary>
        /// Loads a DLC.
        /// </summary>
        /// <typeparam name="TService">The Interface-type of the service to be loaded</typeparam>
        /// <param name="serviceId">ID of the service to load.</param>
        /// <param name="throwOnError">Optional, defines if an exception has to be thrown in case of errors</param>
        /// <returns>The loaded service or NULL if loading failed</returns>
        TService LoadDlc<TService>(string serviceId, bool throwOnError = false) where TService : class;
    }
}
