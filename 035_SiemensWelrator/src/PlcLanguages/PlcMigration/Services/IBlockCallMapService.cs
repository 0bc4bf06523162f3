using Siemens.Automation.Basics.Assertion;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// This service provides a method to create an update of a given callmap. It will use a 
    /// block mapping service to get a mapping from source to destination.
    /// </summary>
    [PublicUse]
    public interface IBlockCallMapService
    {
        /// <summary>
        /// Property that provides a reference to source block call map.
        /// The setter has the side effect to cause the mapping build process
        /// by using the block mapping service.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">If setter gets a null reference.</exception>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException"></exception>
        IBlockCallMap SourceCallMap { get; set; }

        /// <summary>
        /// Creates a destination call map of the call map that is set as the source call map,
        /// using a 2-way mapping provided by the block mapping service.
        /// </summary>
        /// <exception cref="Siemens.Automation.Basics.Assertion.AssertionException">If no source call map is defined.</exception>
        IBlockCallMap CreateDestinationCallMap();
    }
}
