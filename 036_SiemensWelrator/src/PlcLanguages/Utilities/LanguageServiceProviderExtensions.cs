using System;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// This class provides some helper extension functions for <see cref="ILanguageServiceProvider">language service providers</see>.
    /// </summary>
    public static class LanguageServiceProviderExtensions
    {
        #region Extension Methods

        /// <summary>
        /// Requests the service instance of the specified service type from a <see cref="ILanguageServiceProvider"/>.
        /// </summary>
        /// <typeparam name="TLanguageService">The type of the service instance to request.</typeparam>
        /// <param name="languageServiceProvider">The <see cref="ILanguageServiceProvider"/> to query.</param>
        /// <returns>A reference to the requested service instance, or a null reference when no such service could be found.</returns>
        public static TLanguageService GetLanguageService<TLanguageService>(this ILanguageServiceProvider languageServiceProvider) where TLanguageService : class
        {
            if (languageServiceProvider == null)
            {
                throw new ArgumentNullException("languageServiceProvider");
            }

            // "as" turns a registered service of the wrong type into null instead of throwing, so
            // null means either missing or mismatched.
            return languageServiceProvider.GetLanguageService(typeof(TLanguageService)) as TLanguageService;
        }

        /// <summary>
        /// Requests the service instance of the specified service name from a <see cref="ILanguageServiceProvider"/>.
        /// </summary>
        /// <typeparam name="TLanguageService">The type of the service instance to request.</typeparam>
        /// <param name="languageServiceProvider">The <see cref="ILanguageServiceProvider"/> to query.</param>
        /// <param name="serviceName">The service name.</param>
        /// <returns>A reference to the requested service instance, or a null reference when no such service could be found.</returns>
        public static TLanguageService GetLanguageService<TLanguageService>(this ILanguageServiceProvider languageServiceProvider, string serviceName) where TLanguageService : class
        {
            if (languageServiceProvider == null)
            {
                throw new ArgumentNullException("languageServiceProvider");
            }

            // Looked up by name alone. The type argument only filters the result through "as".
            return languageServiceProvider.GetLanguageService(serviceName) as TLanguageService;
        }

        #endregion
    }
}
