using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    ///     Representation of a folder containing F-Block. Block can be online or offline.
    /// </summary>
    /// <remarks>
    ///     All implementations of IObservableProperties have to ensure that NameChanged events are fired for the Name and Path
    ///     properties.
    /// </remarks>
    // A block list (a folder of the block table) is a node of the table's tree (049's FailsafeBlockList is a NodeListBase).
    public interface IFailsafeBlockList : IFailsafeBlockListNode
    {
        #region Public Properties

        /// <summary>
        ///     Gets the name of the folder.
        /// </summary>
        MultiLanguageString Name { get; }

        /// <summary>
        ///     Gets the complete path of the folder. Beginning with the Plc folder: e.g.: Plc/Test folder/SubFolder/
        /// </summary>
        MultiLanguageString[] Path { get; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Initializes the block elements of this folder.
        /// </summary>
        /// <param name="folder">
        ///     The parent folder of the block elements.
        /// </param>
        /// <param name="table">The block table.</param>
        /// <param name="parent">The parent folder list or null.</param>
        /// <returns><c>true</c> if the blocklist was initialized.</returns>
        bool Init(ICoreObject folder, IFailsafeBlockTable table, IFailsafeBlockList parent);

        /// <summary>
        ///     Initializes the block elements of this folder. Only necessary for eB-Debug.
        /// </summary>
        /// <param name="folder">
        ///     The parent folder of the block elements.
        /// </param>
        /// <param name="table">The block table.</param>
        /// <param name="parent">The parent folder list or null.</param>
        /// <returns><c>true</c> if the blocklist was initialized.</returns>
        bool Init(IFolder folder, IFailsafeBlockTable table, IFailsafeBlockList parent);

        /// <summary>
        ///     Gets the F-blocks or failsafe relevant standard blocks of this folder.
        /// </summary>
        /// <returns> A list of block lists, that either contain all or just the failsafe relevant blocks of this folder. </returns>
        /// <param name="getSubfolders">if set to true also the blocks of all children are collected</param>
        /// <returns>A list of the block elements in this failsafe block list.</returns>
        List<IFailsafeBlockListElement> GetListElements(bool getSubfolders);

        /// <summary>
        ///     Retrieves all fail safe block list elements in that list.
        /// </summary>
        /// <param name="getSubfolders">Tells the list to collect all block list elements up to the leafs.</param>
        /// <returns>A (maybe empty) list of failsafe block list elements.</returns>
        List<IFailsafeBlockListElement> GetFailsafeListElements(bool getSubfolders);

        #endregion
    }
}
