using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.TypeLibrary.Dependencies
{
    internal interface ICopyVersionObjectsCollector
    {
        /// <summary>
        /// Gets a dictionary with dependency roots and element within a copy version with the corresponding targets of these dependencies
        /// </summary>
        PEDictionary<ICoreObject, ICoreObject> GetCopyVersionObjects( ICoreObject copyVersionElement, IConsistencyLogger logger );
    }
}
