using System.Xml;
using Siemens.Automation.CommonServices.Library.Interfaces.BasicConcepts.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This interface defines methods to support the OPNS class, especially to write and read of the xml strings
    /// according of the OpnsBeforeMerge. In addition you can clone the OPNS class. The class contains all
    /// important classes OpnsAttribute and NS-classes.
    /// The naming convention: [0..1] optional element, [0..unbounded] list of elements with 0..unbounded,
    /// [1..1] single unbounded
    /// </summary>
    public interface IOpnsClass
    {
        /// <summary>
        /// Get/Set programming language for OPNS.
        /// </summary>
        ProgrammingLanguage Language { get; set; }

        /// <summary>
        /// Get/Set attributes.
        /// </summary>
        IOpnsAttribute Attributes { get; set; }

        /// <summary>
        /// Read the xml strings according of the OpnsBeforeMerge.
        /// </summary>
        /// <param name="xmlReader">The xml reader to read the xml-code.</param>
        /// <param name="language">The active programming language.</param>
        /// <param name="parentUId">Unique id of the parent.</param>
        /// <param name="extraParams">Some extra parameters.</param>
        void Import(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams);

        /// <summary>
        /// This function generates the xml-file.
        /// </summary>
        /// <param name="xmlWriter">The xml writer to write the xml-code.</param>
        /// <param name="flags">The flags which control the generation of the xml-string.</param>
        void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags);

        /// <summary>
        /// Clear references to object model.
        /// </summary>
        void Clear();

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
        /// <remarks>Special for TokenGOpns.</remarks>
        bool Equals(object other, bool isImport);
    }
}
