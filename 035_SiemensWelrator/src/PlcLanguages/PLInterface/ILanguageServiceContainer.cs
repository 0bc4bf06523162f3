using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Defines a language service container.
    /// </summary>
    [PublicUse]
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces", Justification="Standard-Language-Entscheidung")]
    public interface ILanguageServiceContainer : ILanguageServiceProvider
    {
        /// <summary>
        /// Adds the specified service to the service container.
        /// </summary>
        /// <param name="serviceType">A Type that represents the type of service to add. This is the type of service you plan to pass as a serviceType parameter in calls to Service Container - Get Service.</param>
        /// <param name="serviceInstance">A Object that contains an instance of the service being added. If the type of this object is IServiceProvider, it will be used to resolve requests for this service. The service object is always added to this IServiceContainer instance.</param>
        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "serviceType+1")]
        void AddService(Type serviceType, object serviceInstance);

        /// <summary>
        /// Adds the specified service to the service container.
        /// </summary>
        /// <param name="serviceName">A String that contains the name of the service to add.
        /// This is the name you plan to pass as a serviceName parameter in calls to ILanguageServiceProvider.GetLanguageService().</param> 
        /// <param name="serviceInstance">A Object that contains an instance of the service being added. The type of this object must derive from or implement IServiceProvider. 
        /// The service object is always added to this IServiceContainer instance.</param>
        void AddService(string serviceName, object serviceInstance);

        /// <summary>
        /// Adds the specified service to this service container.
        /// </summary>
        /// <param name="serviceType">A Type that represents the type of service to add. This is the type of service you plan to pass as a serviceType parameter in calls to Service Container - Get Service.</param> 
        /// <param name="callback">A delegate that will be called to create an instance of this service. You can supply null to indicate that the service is provided by this ILanguageServiceProvider instance already.</param>
        void AddService(Type serviceType, LanguageServiceCreatorCallback callback);

        /// <summary>
        /// Adds the specified service to this service container.
        /// </summary>
        /// <param name="serviceName">A String that contains the name of the service to add. This is the name you plan to pass as a serviceName parameter in calls to ILanguageServiceProvider.GetLanguageService().</param> 
        /// <param name="callback">A delegate that will be called to create an instance of this service. You can supply null to indicate that the service is provided by this ILanguageServiceProvider instance already.</param>
        void AddService(string serviceName, LanguageServiceCreatorCallback callback);

        /// <summary>
        /// Removes the specified service type from the service container.
        /// </summary>
        /// <param name="serviceType">A Type that specifies the service type to remove.</param>
        void RemoveService(Type serviceType);

        /// <summary>
        /// Removes the specified service type from the service container.
        /// </summary>
        /// <param name="serviceName">A String that specifies the service type to remove.</param>
        void RemoveService(string serviceName);

        /// <summary>
        /// Removes the specified service type from the service container.
        /// </summary>
        /// <param name="serviceType">A Type that specifies the type of service to remove.</param>
        /// <param name="promote">A Boolean that specifies whether to promote the service to any parent service containers.</param>
        void RemoveService(Type serviceType, bool promote);

        /// <summary>
        /// Removes the specified service type from the service container.
        /// </summary>
        /// <param name="serviceName">A String that specifies the name of the service to remove.</param>
        /// <param name="promote">A Boolean that specifies whether to promote the service to any parent service containers.</param>
        void RemoveService(string serviceName, bool promote);

        /// <summary>
        /// Gets or sets the parent service container.
        /// </summary>
        ILanguageServiceContainer ParentServiceContainer { get; set; }

        /// <summary>
        /// Gets the name of this service container.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Finds a service container.
        /// </summary>
        /// <param name="name">Name of the container to find.</param>
        /// <returns>Service container instance or null if not found.</returns>
        ILanguageServiceContainer FindContainer(string name);
    }
}
