namespace Siemens.Welrator.Rse.Logic.Services
{
    using System;
    using System.IO;
    using Siemens.Welrator.Rse.Interfaces.Logic.Services;
    using Siemens.Welrator.RSE.Interfaces;

    /// <summary>
    /// This serives provides the access to the SystemDiagnosis information 
    /// using the Sdel SWA Interface.
    /// </summary>
    public class SdelAccessorService : IObjectFrameAccessorService
    {
        /// <summary>
        /// The service provider.
        /// </summary>
        private IServiceProvider m_ServiceProvider;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        public SdelAccessorService(IServiceProvider serviceProvider)
        {
            // The provider is stored but never read here; GetSysdiagGraph does not depend on it,
            // so a null provider is accepted.
            m_ServiceProvider = serviceProvider;
        }

        /// <summary>
        /// Gets the system diagnosis sub data for the specified platform.
        /// </summary>
        /// <param name="plcCoreObject">The PLC core object.</param>
        /// <returns>
        /// Always null.
        /// </returns>
        public MemoryStream GetSysdiagGraph(IRSECoreObject plcCoreObject)
        {
            // Callers must treat null as "no system diagnosis graph available", the same result
            // ObjectFrameAccessorService gives when the station lacks diagnosis data.
            return null;
        }
    }
}
