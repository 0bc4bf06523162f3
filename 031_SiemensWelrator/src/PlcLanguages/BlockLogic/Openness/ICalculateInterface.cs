using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.CommonServices.Library.Interfaces.BasicConcepts.Xml;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This interface defines methods to support the calculate element,
    /// especially to write and read of the interface section in INPUT,
    /// OUTPUT and INOUT.
    /// </summary>
    public interface ICalculateInterface
    {
        /// <summary>
        /// Read the own content of the xml-string for IOPNS.
        /// </summary>
        /// <param name="opns">The OPNS root of the OPNSContainer.</param>
        /// <param name="xmlReader">The xml reader to read the xml-code.</param>
        /// <param name="language">The active programming language.</param>
        /// <param name="parentUId">Unique id of the parent.</param>
        /// <param name="extraParams">Extra parameters.</param>
        void Import(IOpnsClass opns, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams);

        /// <summary>
        /// This function generates the xml-file.
        /// </summary>
        /// <param name="opns">The OPNS root of the OPNSContainer or OPNSStopper.</param>
        /// <param name="xmlWriter">The xml writer to write the xml-code.</param>
        /// <param name="flags">The flags which control the generation of the xml-string.</param>
        void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags);
    }
}
