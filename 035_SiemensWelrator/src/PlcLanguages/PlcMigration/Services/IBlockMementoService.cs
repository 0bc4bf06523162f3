using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// Service to manage attributes per block to share information between 
    /// FBs and FCs of source and target languages during mapping.
    /// </summary>
    [PublicUse]
    public interface IBlockMementoService
    {
        /// <summary>
        /// Sets an attribute for a block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="name">The name of the attribut ot set.</param>
        /// <param name="value">The value of the attribute to set.</param>
        /// <exception cref="System.ArgumentNullException">If a given block is null or block name is null or empty string.</exception>
        void SetAttribute(IBlock block, string name, object value);

        /// <summary>
        /// Gets an attribute of a given block for a given name. 
        /// For a non existing attribute the value will be initialized with default(T).
        /// </summary>
        /// <typeparam name="T">The attribute type.</typeparam>
        /// <param name="block">The block.</param>
        /// <param name="name">The name of the attribute.</param>
        /// <returns>Returns the attribute value or default(T) if it wasn't found.</returns>
        /// <exception cref="System.NullReferenceException">If block or attribute name is null or empty string.</exception>
        T GetAttribute<T>(IBlock block, string name);

        /// <summary>
        /// Tries to get an attribute of a given block for a given name if attribe exists.
        /// </summary>
        /// <typeparam name="T">The attribute type.</typeparam>
        /// <param name="block">The block.</param>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="value">The automically assigned attribute value.</param>
        /// <returns> True if it could be found, false otherwise.</returns>
        /// <exception cref="System.NullReferenceException">If block or attribute name is null or empty string.</exception>
        bool TryGetAttribute<T>(IBlock block, string name, out T value);

        /// <summary>
        /// Removes an attribute with a given name from a given block during mapping phase.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="name">The name of the attribute to remove.</param>
        void RemoveAttribute(IBlock block, string name);

        /// <summary>
        /// Removes all attributes of a given block during mapping phase.
        /// </summary>
        /// <param name="block">The block.</param>
        void RemoveAllAttributes(IBlock block);

        /// <summary>
        /// Provides a snapshot to all attributes that belong to a given block during mapping phase.
        /// </summary>
        /// <param name="block">The block.</param>
        IEnumerable<KeyValuePair<string, object>> GetBlockMementos(IBlock block);

        /// <summary>
        /// Removes all block attributes from service.
        /// </summary>
        void Clear();
    }
}
