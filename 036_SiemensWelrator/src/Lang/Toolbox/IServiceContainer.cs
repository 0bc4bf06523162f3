using System;

namespace Siemens.Welrator.Lang.Toolbox
{
   /// <summary>
   /// This interface supports a simple container for services. 
   /// Services could be identified by Type instances. 
   /// Each added service must be unique. 
   /// Indifferent for its type. 
   /// </summary>
   public interface IServiceContainer : IServiceProvider
   {
      /// <summary>
      /// Add a new service. What is a service and its type you should
      /// think about carefully. Each added service must be a singleton
      /// because this service is used to identify itself in container.
      /// Adding a service which is not unique will call an exception.
      /// </summary>
      /// <param name="serviceType">type or unique label for this service</param>
      /// <param name="service">service object may not changed after 
      ///                       first call of get.</param>
      void AddService
         (
            Type serviceType,
            Object service
         );

      /// <summary>
      /// Remove service with its type mark or label.
      /// </summary>
      /// <param name="serviceType">type of service which should be removed (also handling as label)</param>
      void RemoveService
         (
            Type serviceType
         );

		/// <summary>
		/// If the service is not found in container, so, the container try to make query 
		/// for service from the parent implementation.
		/// </summary>
		IServiceProvider ParentServiceProvider
		{
			// Used only when the container itself does not hold the requested service. It may be
			// null.
			get;
            set;
		}

   };// end of interface IServiceContainer
}
