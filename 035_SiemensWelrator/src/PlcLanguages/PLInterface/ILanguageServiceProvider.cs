using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Defines a language service provider.
    /// </summary>
    [PublicUse]
    public interface ILanguageServiceProvider
    {
        /// <summary>
        /// Gets the language service for the specified type.
        /// </summary>
        /// <param name="serviceType">Type that specifies the type of service object to get.</param>
        /// <returns>Language service instance.</returns>
        object GetLanguageService(Type serviceType);

        /// <summary>
        /// Gets the language service for the specified service name.
        /// </summary>
        /// <param name="serviceName">String that specifies the type of service object to get.</param>
        /// <returns>Language service instance.</returns>
        object GetLanguageService(string serviceName);
    }
}
