using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// EventArgs for UserDefinedLibaryTypesUpdate Events
    /// </summary>
    public class UserDefinedLibraryTypesUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// BL Update is necessary.
        /// </summary>
        public bool UpdateBL { get; private set; }
        /// <summary>
        /// Dictionary of UpdatedATs, with a List of all Objects UpdatedATs is used.
        /// </summary>
        public IDictionary<ICoreObject, IList<ICoreObject>> UpdatedObjects { get; private set; }

        /// <summary>
        /// Constructor for UpdatedATs and UpdatedObjects
        /// </summary>
        /// <param name="updateBL"></param>
        /// <param name="updatedObjects"></param>
        public UserDefinedLibraryTypesUpdatedEventArgs(bool updateBL, IDictionary<ICoreObject, IList<ICoreObject>> updatedObjects)
        {
            // Both values are stored as given; the dictionary is neither copied nor checked for
            // null.
            UpdateBL = updateBL;
            UpdatedObjects = updatedObjects;
        }
    }
}
