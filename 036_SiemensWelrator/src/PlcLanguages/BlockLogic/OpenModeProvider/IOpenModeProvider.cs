using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    /// <summary>
    /// Represents an entity that provides information in which modes an element can be opened.
    /// </summary>
    public interface IOpenModeProvider
    {
        /// <summary>
        /// Returns the current mode in which the 
        /// element is opened.
        /// </summary>
        /// <returns>Current open mode.</returns>
        IOpenMode GetOpenMode();

        /// <summary>
        /// Provides all available open modes for the element.
        /// </summary>
        /// <remarks>Order of the returned modes may not be deterministic</remarks>
        /// <returns>Collection of all available open modes.</returns>
        IEnumerable<IOpenMode> GetAvailableOpenModes();

        /// <summary>
        /// Event raised when the opening mode has changed.
        /// </summary>
        /// <remarks>Whenever this event is raised callers should update the cached values in this interface.</remarks>
        event EventHandler OpenModeChanged;
    }

    /// <summary>
    /// Defines the style of caching to be used for stored provider results.
    /// </summary>
    public enum OpenModeCaching
    {
        /// <summary>
        /// Indicates that caching should be used until invalidated.
        /// </summary>
        UntilInvalidated = 0,

        /// <summary>
        /// Indicates no caching at all.
        /// </summary>
        None = 1,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Block = 2,
        CrossOpenMode = 3,
        Disabled = 4,
        Online = 5,
    }
}
