using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.ServicesForFLG
{
    /// <summary>
    /// Returns false when an update fails.
    /// </summary>
    public interface IFLDUpdateXRefLocation
    {
        /// <summary>
        /// Update all cross reference location in the editor object.
        /// </summary>
        bool UpdateAllXRefLocations();

        //
        // Summary: Update cross reference locations for given elements.
        //
        bool UpdateXRefLocationsForUId(IEnumerable<int> elementUIds);
    }
}
