using System.Collections.ObjectModel;
using System.Linq;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Extensions
{
    /// <summary>
    /// The extension methods to <see cref="IDlcManager"/>
    /// </summary>
    public static class DlcManagerExtensions
    {
        /// <summary>
        /// Loads the single provider that implements the specified interface type.
        /// </summary>
        /// <typeparam name="TType">The type of the requested interface.</typeparam>
        /// <param name="dlcManager">The DLC manager to load the service from .</param>
        /// <returns>The loaded instance of the required interface.</returns>
        /// <exception cref="System.InvalidOperationException">Either no provider that implements the specified interface or multiple providers that implement the interface have been found.</exception>
        public static TType Load<TType>(this IDlcManager dlcManager)
        {
            var loadFilter = new DlcLoadFilter
            {
                InterfaceIds = new Collection<string> { typeof(TType).FullName }
            };

            // Load may return objects of other types, and OfType drops them. Single throws when
            // zero or several matching providers remain.
            return dlcManager.Load(loadFilter).OfType<TType>().Single();
        }

        /// <summary>
        /// Loads all providers that implement the specified interface type.
        /// </summary>
        /// <typeparam name="TType">The type of the requested interface.</typeparam>
        /// <param name="dlcManager">The DLC manager to load the service from .</param>
        /// <returns>The enumeration of the loaded instances of the required interface.</returns>
        public static System.Collections.Generic.IEnumerable<TType> LoadAll<TType>(this IDlcManager dlcManager)
        {
            var loadFilter = new DlcLoadFilter
            {
                InterfaceIds = new Collection<string> { typeof(TType).FullName }
            };

            // The result is lazily filtered, so each enumeration runs OfType again over the loaded
            // set. An empty result is returned rather than an error.
            return dlcManager.Load(loadFilter).OfType<TType>();
        }

        /// <summary>
        /// Loads the specific service that is provided by the specified DLC.
        /// </summary>
        /// <typeparam name="TType">The type of the service to load.</typeparam>
        /// <param name="dlcManager">The DLC manager to load the service from .</param>
        /// <param name="serviceId">The id of the DLC load content to load the service from.</param>
        /// <returns>The loaded instance of the required interface.</returns>
        public static TType Load<TType>(this IDlcManager dlcManager, string serviceId)
        {
            // The id is not validated, and a wrong result type throws InvalidCastException.
            return (TType)dlcManager.Load(serviceId);
        }
    }
}
