using System;
using System.Linq;
using System.Text;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;

    /// <summary>
    /// Represents an openness special text blank that is assigned 
    /// to a node within a network
    /// </summary>
    public class BlankOpns : SpecialTextOpns
    {
        /// <summary>
        /// Creates a blank instance with default values for all
        /// attributes
        /// </summary>
        public BlankOpns() 
        {           
            this.Attributes = new BlankAttributesOpns();
        }

        /// <summary>
        /// Clear the object to the default values
        /// </summary>
        public override void Clear()
        {
            // The language resets to UNDEFINED, whereas the attributes constructor passes STL to
            // the base class.
            this.Attributes = new BlankAttributesOpns();
            this.Language = ProgrammingLanguage.UNDEFINED;
        }

        /// <summary>
        /// Import the xml structure of the special text from the given XML document into
        /// the current object.
        /// </summary>
        /// <param name="xmlReader">XmlReader instance</param>
        /// <param name="language"></param>
        /// <param name="parentUId"></param>
        /// <param name="extraParams"></param>
        public override void Import(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // Fresh attributes are created first so that nothing from an earlier import is left
            // behind if this import throws partway.
            this.Attributes = new BlankAttributesOpns();
            this.Attributes.Import(xmlReader, parentUId);          
            this.Language = language;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="attributes">reference to a blank attributes object</param>
        public BlankOpns(BlankAttributesOpns attributes)
            : base(attributes, ProgrammingLanguage.STL)
        {
        }

        /// <summary>
        /// Copy
        /// </summary>
        public BlankOpns(BlankOpns opns)
            : base(opns)
        {
        }

        /// <summary>
        /// Ctor; facades SpecialText ctor
        /// </summary>
        /// <param name="xmlReader">XmlReader instance</param>
        /// <param name="programmingLanguage">the language specific programming</param>
        /// <param name="parentUId"></param>
        /// <param name="extraParams"></param>
        public BlankOpns(XmlReader xmlReader, ProgrammingLanguage programmingLanguage, string parentUId, object extraParams)
            : base(xmlReader, programmingLanguage, parentUId, extraParams)
        {
            //no other custom properties are required by now
        }

        /// <summary>
        /// Get the attributes of the blank corresponding to the attributes string of
        /// the Openness xml structure.
        /// </summary>
        /// <returns>the attributes of the blank</returns>
        public virtual BlankAttributesOpns GetAttributes()
        {
            return (BlankAttributesOpns)this.Attributes;
        }

        /// <summary>
        /// Exports the blank as xml into the given writer 
        /// </summary>
        /// <param name="xmlWriter">the xml writer</param>        
        /// <param name="flags">the export flags</param>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            // "Blank" is the element name handed to the shared special-text export.
            Export(xmlWriter, flags, "Blank");
        }

        /// <summary>
        /// Import of BRIVOBEX formated string part 
        /// </summary>
        /// <param name="xmlReader"> XmlReader to read the OpennessBlock SpecialText </param>
        /// <param name="brivobexOpennessSupport"> passes the language specific Information for error handling </param>
        /// <param name="parentUId"> parentUId for more specific feedback</param>
        /// <returns> BRIVOBEX formated string</returns>
        internal static string ImportBRIVOBEX(
            XmlReader xmlReader,
            ISCLOpennessSupport brivobexOpennessSupport,
            string parentUId)
        {
            StringBuilder sb = new StringBuilder();
            ImportBRIVOBEX(sb, xmlReader, brivobexOpennessSupport, parentUId);
            return sb.ToString();
        }

        /// <summary>
        /// Import of BRIVOBEX formated string part 
        /// </summary>
        /// <param name="sb"> StringBuilder where the result should be saved </param>
        /// <param name="xmlReader"> XmlReader to read the OpennessBlock SpecialText </param>
        /// <param name="brivobexOpennessSupport"> passes the language specific Information for error handling </param>
        /// <param name="parentUId"> parentUId for more specific feedback</param>
        internal static void ImportBRIVOBEX(
            StringBuilder sb,
            XmlReader xmlReader,
            ISCLOpennessSupport brivobexOpennessSupport,
            string parentUId)
        {
            // The node limit comes from the BRIVOBEX support object, and each blank counted in the XML
            // is written to the builder as a space.
            SpecialTextOpns.ImportBRIVOBEX(new BlankAttributesOpns(), sb, xmlReader, brivobexOpennessSupport.MaxNumBlanksPerNode, parentUId, " ");
        }

        /// <summary>
        /// The instance is to be cloned 
        /// </summary>
        /// <returns>Returns a new instance</returns>
        public override object Clone()
        {
            return new BlankOpns(this);
        }
    }
}
