using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Notifications
{
    /// <summary>
    /// Represents a group of changes to a block.
    /// </summary>
    public interface ICompileUnitChanges
    {
        /// <summary>
        /// Returns an enumeration of all CompileUnits that have been changed.
        /// </summary>
        IEnumerable<ICompileUnitChange> GetChangedCompileUnits();

        /// <summary>
        /// Returns an enumeration of all attribute changed of a compile unit
        /// </summary>
        IEnumerable<IObjectAttributeChange> GetChangedAttributes(ICompileUnit compileUnit);
    }
}
