using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.Features;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Represents a collection of MethodBlocks. Supports normal iteration, adding/deleting/clearing from/of the collection and 
    /// events called upon operations on the collection. 
    /// </summary>
    public interface IMethodBlockCollection : IDisposable, IEnumerable<IMethodBlock>
    {
        /// <summary>
        /// Gets the class block.
        /// </summary>
        /// <value>The class block.</value>
        IClassBlock ClassBlock { get; }

        /// <summary>
        /// Returns the number of elements contained in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the <see cref="IMethodBlock"/> with the specified name in the collection.
        /// </summary>
        IMethodBlock this[string name] { get; }

        /// <summary>
        /// Gets the <see cref="IMethodBlock"/> with the specified index in the collection.
        /// </summary>
        IMethodBlock this[int index] { get; }

        /// <summary>
        /// Gets the <see cref="IMethodBlock"/> with the specified core object in the collection.
        /// </summary>
        IMethodBlock this[ICoreObject coreObject] { get; }


        /// <summary>
        /// Creates a new method block based on the given attributes and stores it in this collection. The elements account for the FullConsistency setting
        /// of the collection, meaning that they are only available in memory and not yet created automatically on the disk.
        /// </summary>
        bool Add(string name, int number, ProgrammingLanguage language, NameObjectCollection initialValues);


        /// <summary>
        /// Deletes an existing MethodBlock from this collection. The last subtype of the corresponding instance is unregistered from the collection.
        /// </summary>
        /// <param name="name">The name of the src within the primary key space.</param>
        /// <returns>True if the src is successfully removed; otherwise, false. 
        /// This method also returns false if name not found.</returns>
        bool Delete(string name);

        /// <summary>
        /// Deletes an existing <see cref="IMethodBlock"/> from this collection. The last subtype of the corresponding instance is unregistered from the collection.
        /// </summary>
        bool Delete(IMethodBlock methodBlock);

        /// <summary>
        /// Deletes all MethodBlocks in this collection. The last subtype of the corresponding instance is unregistered from the collection.
        /// </summary>
        bool DeleteAll();

        #region Events

        /// <summary>
        /// Occurs after a element is added.
        /// </summary>
        event MethodBlockCollectionChanged MethodBlockAdded;

        /// <summary>
        /// Occurs after a element is removed.
        /// </summary>
        event MethodBlockCollectionChanged MethodBlockRemoved;

        /// <summary>
        /// Occurs after the collection is cleared.
        /// </summary>
        event MethodBlockCollectionCleared CollectionCleared;

        /// <summary>
        /// Called whenever the collection is reloaded
        /// </summary>
        /// <remarks>
        /// This only needs to be done in editors that need to change the block tree after the plc block collection is fully loaded
        /// </remarks>
        event MethodBlockCollectionCleared CollectionReloaded;
        #endregion
    }
}
