using System;
using System.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This interface defines methods to support the opns attributes, especially to read the xml code.
    /// In addition you can clone the attribute.
    /// </summary>
    public interface IOpnsAttribute
    {
        /// <summary>
        /// Test if UId is defined.
        /// </summary>
        bool IsUIdDefined { get; set; }

        /// <summary>
        /// Get/Set unique id.
        /// </summary>
        int UId { get; set; }

        /// <summary>
        /// Read the attribute content of the xml-string for IOPNS.
        /// </summary>
        /// <param name="xmlReader">The xml reader to read the xml-code.</param>
        /// <param name="parentUId">Unique id of the parent.</param>
        void Import(XmlReader xmlReader, string parentUId);

        /// <summary>
        /// This function generates the xml-file for attributes.
        /// </summary>
        /// <param name="xmlWriter">The xml writer to write the xml-code.</param>
        /// <param name="flags">The flags which control the generation of the xml-string.</param>
        void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags);

        /// <summary>
        /// Make a deep copy of this object.
        /// </summary>
        /// <returns>The clone of this OpnsClass object.</returns>
        object Clone();

        /// <summary>
        /// This method checks the equality of the specified object with this instance.
        /// </summary>
        /// <param name="other">Object to compare this instance with.</param>
        /// <param name="isImport">True if this function call comes e.g. from an import test, otherwise false.</param>
        /// <returns>True if the specified object is equal with this instance.</returns>
        /// <remarks>Special for unique id. (UId)</remarks>
        bool Equals(object other, bool isImport);
    }
}
