using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// Reads and maintains the virtual folders of an online target.
    /// </summary>
    internal interface IFolderService
    {
        /// <summary>
        /// Retrieves virtual folders.
        /// </summary>
        /// <param name="parent">Target to query for virtual folders</param>
        /// <param name="relationName">Name of the relation to check for virtual folders.</param>
        IBrowsable[] GetVirtualFolders(IBrowsable parent, string relationName);

        /// <summary>
        /// Creates an empty ProgramBlocks folder if necessary (if it doesn't exist);
        /// </summary>
        void EnsureEmptyProgramBlockFolder();

        /// <summary>
        /// Creates the folder of the given type if it does not exist.
        /// </summary>
        void EnsureAppropriateFolderExists(string folderType);

        IReadOnlyCollection<IBrowsable> GetChildrenOfProgramBlockFolder();
        IReadOnlyCollection<IBrowsable> GetChildrenOfControllerTagsFolder();
        /// <summary>
        /// Returns the children of the element for which matchCriteria is true.
        /// </summary>
        IReadOnlyCollection<IBrowsable> GetChildrenOf(IBrowsable parentElement, Func<IBrowsable, bool> matchCriteria);

        /// <summary>
        /// Deletes the given browsable elements.
        /// </summary>
        void Delete(IReadOnlyCollection<IBrowsable> browsables);
    }
}
