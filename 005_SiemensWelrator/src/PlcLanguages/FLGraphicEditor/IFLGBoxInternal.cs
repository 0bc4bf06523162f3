using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
    /// <summary>
    /// IsValid is false when reading this box from XML failed, and the box is still kept.
    /// </summary>
    public interface IFLGBoxInternal : IFLGElement
    {
        /// <summary>
        /// Gets or sets a flag whether box is valid or whether an error occurred during CompileUnit.ReadXml() for this box.
        /// </summary>
        bool IsValid { get; set; }

        /// <summary>
        /// Gets all cardinalities from this box
        /// </summary>
        /// <returns>Returns all cardinalities from this box</returns>
        IEnumerable<IFLGCardinality> GetCardinalities();

        /// <summary>
        /// Gets all types from this box
        /// </summary>
        /// <returns>returns all types from this box</returns>
        IEnumerable<IFLGType> GetTypes();

        /// <summary>
        /// Gets all operations on this box
        /// </summary>
        /// <returns>returns all operations on this box</returns>
        IEnumerable<IFLGOperation> GetOperations();

        /// <summary>
        /// Gets all hidden connections to this box
        /// </summary>
        /// <returns>returns hidden connections to this box</returns>
        IEnumerable<IFLGPin> HiddenConnections();
    }
}
