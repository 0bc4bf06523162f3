namespace Siemens.Welrator.Rse.Logic.Services
{
    using System;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.Rse.Interfaces.Logic.Services;
    using Siemens.Welrator.RSE;

    /// <summary>
    /// Implementation of the interface IHwcnInformationProvider. 
    /// </summary>
    public class HwcnInformationProvider : IHwcnInformationProvider
    {
        /// <summary> The service provider.</summary>
        private IServiceProvider m_ServiceProvider;

        /// <summary>Facade for analyzing the HWCN.</summary>
        private IHwcnBasicsFacade m_LazyLoadedHwcnBasicsFacade;

        /// <summary>Gets the lazy loaded HWCN basics facade.</summary>
        /// <value>The HWCN basics facade.</value>
        private IHwcnBasicsFacade HwcnBasicsFacade
        {
            // Resolved on first access rather than in Init, so the facade is only requested once
            // it is actually needed.
            get
            {
                // A null result from GetService is not cached, so every access retries the lookup
                // until a facade is returned.
                if (m_LazyLoadedHwcnBasicsFacade == null)
                {
                    // Throws a NullReferenceException if Init has not been called, because the
                    // service provider is still null.
                    m_LazyLoadedHwcnBasicsFacade = (IHwcnBasicsFacade)m_ServiceProvider.GetService(typeof(IHwcnBasicsFacade));
                }

                return m_LazyLoadedHwcnBasicsFacade;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HwcnInformationProvider" /> class.
        /// </summary>
        public HwcnInformationProvider()
        {
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        public void Init(IServiceProvider serviceProvider)
        {
            // Must run before HwcnBasicsFacade is read; no null check is made here.
            m_ServiceProvider = serviceProvider;
        }
    }
}
