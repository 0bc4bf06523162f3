using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Notifications
{
    /// <summary>
    /// Represents a group of changes to a block.
    /// </summary>
    public interface IIecplObjectChanges
    {
        /// <summary>
        /// Returns an enumeration of all objects that have been changed.
        /// </summary>
        IEnumerable<IIecplObjectChange> GetChangedIecplObjects();

        /// <summary>
        /// Returns an enumeration of all attribute changed of an iecpl object
        /// </summary>
        IEnumerable<IObjectAttributeChange> GetChangedAttributes(IIECPLObject iecplObject);
    }
}
