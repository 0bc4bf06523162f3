using Siemens.Automation.CommonServices.Library.Filter;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for filter elements that help identify code blocks to be added to libraries.
    /// </summary>
    [PublicUse]
    public interface IFilterElement
    {
        /// <summary>
        /// Gets the languages the object pertains to.
        /// </summary>
        /// <returns>An array of the languages.</returns>
        string[] ProgrammingLanguages { get; }

        /// <summary>
        /// Gets the block type.
        /// </summary>
        /// <returns>The block type.</returns>
        string TreeType { get; }

        /// <summary>
        /// Gets the type guid of the code block.
        /// </summary>
        /// <returns>The type guid.</returns>
        Guid TypeGUID { get; }

        /// <summary>
        /// Gets the type of the code block.
        /// </summary>
        /// <returns>The type of the code block.</returns>
        string Type { get; }

        /// <summary>
        /// Gets the default favourite position of the code block, as shown in the filter.
        /// </summary>
        /// <returns>The default favourite position.</returns>
        short DefaultFavourite { get; }

        /// <summary>
        /// Gets the version guid of the code block.
        /// </summary>
        /// <returns>The version guid.</returns>
        [Obsolete("The property string VersionGuid is obsolete and is about to be removed at the end of V13 SP1. Use Guid VersionGUID instead")]
        string VersionGuid { get; }

        /// <summary>
        /// Gets the version guid of the code block.
        /// </summary>
        /// <returns>The version guid.</returns>
        Guid VersionGUID { get; }

        /// <summary>
        /// Gets the version name of the code block.
        /// </summary>
        /// <returns>The version name.</returns>
        string Version { get; }

        /// <summary>
        /// Gets an array of library versions that are configured. 
        /// Currently unsupported by filter.
        /// </summary>
        /// <returns>An array of interface versions, see method description.</returns>
        string[] LibraryVersions { get; }

        /// <summary>
        /// Gets an array of additional filter arguments with optional values that are associated to the filter element. 
        /// Currently unsupported by filter.
        /// </summary>
        /// <returns>Additional filter arguments, see method description.</returns>
        string[,] AdditionalArguments { get; }

        /// <summary>
        /// Gets an array of compatibility keys that are associated to the filter element. 
        /// Currently unsupported by filter.
        /// </summary>
        /// <returns>Compatibility keys, see method description.</returns>
        string[,] CompatibilityKeys { get; }

        /// <summary>
        /// Gets the DLCServiceID.
        /// Currently unsupported by filter.
        /// </summary>
        /// <returns>The DLCServiceID.</returns>
        string DLCServiceID { get; }
    }
}
