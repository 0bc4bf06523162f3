using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Core.Migration
{
#region Model

	/// <summary>
	/// Factory class to create failsafe instances in the new migration.
	/// </summary>
	internal class MigrationFinalizerBlFactory : AbstractFactory, IMigrationFinalizerBlFactory
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="MigrationFinalizerBlFactory"/> class.
		/// </summary>
		/// <param name="serviceContainer">Service container as implementation of dependency injection mechanism for creating blocks.</param>
		public MigrationFinalizerBlFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

		/// <summary>
		/// Registers the services needed for factory block.
		/// </summary>
		protected override void RegisterServices()
        {
        }

        /// <summary>
        /// Create a new instance of with MigrationFinalizerInProcessingContext.
        /// </summary>
        /// <returns>Return the instance of IMigrationFinalizerInProcessingContext.</returns>
	    public IMigrationFinalizerInProcessingContext CreateInProcessingContext()
	    {
		    // A fresh, uninitialized context is returned each time; the caller must call
		    // Initialize before using most members.
		    return new MigrationFinalizerInProcessingContext();
	    }
    }
	#endregion
}
