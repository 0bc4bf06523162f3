using System;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// This class provides some helper extension functions for <see cref="ILanguageServiceContainer">language service containers</see>.
    /// </summary>
    public static class LanguageServiceContainerExtensions
    {
        #region Extension Methods

        /// <summary>
        /// Adds a language service instance to a <see cref="ILanguageServiceContainer"/>.
        /// </summary>
        /// <typeparam name="TLanguageService">The type of the service instance to add.</typeparam>
        /// <param name="languageServiceContainer">The <see cref="ILanguageServiceContainer"/> to add the service instance to.</param>
        /// <param name="languageService">The service instance to add.</param>
        public static void AddLanguageService<TLanguageService>(this ILanguageServiceContainer languageServiceContainer, TLanguageService languageService)
        {
            if (languageServiceContainer == null)
            {
                throw new ArgumentNullException("languageServiceContainer");
            }

            // The service is keyed by the compile-time type argument, not by
            // languageService.GetType(). Registering as a base interface makes it findable only
            // under that interface.
            languageServiceContainer.AddService(typeof(TLanguageService), languageService);
        }

        /// <summary>
        /// Adds a language service instance to a <see cref="ILanguageServiceContainer"/>.
        /// </summary>
        /// <typeparam name="TLanguageService">The type of the service instance to add.</typeparam>
        /// <param name="languageServiceContainer">The <see cref="ILanguageServiceContainer"/> to add the service instance to.</param>
        /// <param name="languageServiceCreator">The callback providing the implementation.</param>
        public static void AddLanguageService<TLanguageService>(this ILanguageServiceContainer languageServiceContainer, Func<TLanguageService> languageServiceCreator)
        {
            // Only the creator is checked here. The container is dereferenced directly on the next
            // line.
            if (languageServiceCreator == null)
            {
                throw new ArgumentNullException("languageServiceCreator");
            }

            // The container receives a factory instead of an instance. The creator runs only when
            // the container invokes the callback, and the container and service-name arguments are
            // ignored.
            languageServiceContainer.AddService(typeof(TLanguageService), (container, serviceName) => languageServiceCreator());
        }

        #endregion
    }
}
