using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.DOLLanguageSpecific;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using System;
using System.Text;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This class contains the NewLine tag present in Openness file.
    /// </summary>
    public class NewLineOpns : SpecialTextOpns
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewLineOpns"/> class.
        /// </summary>
        public NewLineOpns()
        {
            // The parameterless base constructor runs first, so Language keeps whatever value it
            // sets there.
            Attributes = new NewLineAttributesOpns();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NewLineOpns"/> class.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        public NewLineOpns(NewLineAttributesOpns attributes)
            : base(attributes, ProgrammingLanguage.BRIVOBEX)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NewLineOpns"/> class.
        /// </summary>
        /// <param name="opns">The opns.</param>
        public NewLineOpns(NewLineOpns opns)
            : base(opns)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NewLineOpns"/> class.
        /// </summary>
        /// <param name="xmlReader">The XmlReader.</param>
        /// <param name="programmingLanguage">The programming language.</param>
        /// <param name="parentUId">parent Uid.</param>
        /// <param name="extraParams">The extra params.</param>
        public NewLineOpns(XmlReader xmlReader, ProgrammingLanguage programmingLanguage, string parentUId, object extraParams)
            : base(xmlReader, programmingLanguage, parentUId, extraParams)
        {
        }

        /// <summary>
        /// Clear opns class to original state.
        /// </summary>
        public override void Clear()
        {
            // Resets Language to LAD, not to BRIVOBEX as the attributes-only constructor uses.
            this.Attributes = new NewLineAttributesOpns();
            this.Language = ProgrammingLanguage.LAD;
        }

        /// <summary>
        /// Imports the specified XmlReader.
        /// </summary>
        /// <param name="xmlReader">The XmlReader containing xml information of NewLine class.</param>
        /// <param name="language">The programming ProgrammingLanguage.</param>
        ///  <param name="parentUId">parent Uid.</param>
        /// <param name="extraParams">The extra params.</param>
        /// <exception cref="System.ArgumentNullException">XmlReader.</exception>
        public override void Import(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
        {
            if (xmlReader == null)
            {
                throw new System.ArgumentNullException("xmlReader");
            }

            // A fresh attributes object is created so no values from an earlier import survive.
            Attributes = new NewLineAttributesOpns();
            Attributes.Import(xmlReader, parentUId);
            Language = language;
        }

        /// <summary>
        /// Importing BRIVOBEX: Imports the specified XmlReader.
        /// </summary>
        /// <param name="xmlReader">The XmlReader containing xml information of NewLine class.</param>
        /// <param name="brivobexOpennessSupport">Support object providing the BRIVOBEX-specific logic</param>
        /// <param name="parentUId">parent Uid.</param>
        /// <returns>The imported statement text.</returns>
        internal static string ImportBRIVOBEX(XmlReader xmlReader, ISCLOpennessSupport brivobexOpennessSupport, string parentUId)
        {
            StringBuilder statementText = new StringBuilder();

            ImportBRIVOBEX(statementText, xmlReader, brivobexOpennessSupport, parentUId);

            return statementText.ToString();
        }

        /// <summary>
        /// Importing BRIVOBEX
        /// </summary>
        /// <param name="sb">The string builder.</param>
        /// <param name="xmlReader">The XmlReader containing xml information of NewLine class.</param>
        /// <param name="brivobexOpennessSupport">Support object providing the BRIVOBEX-specific logic</param>
        /// <param name="parentUId">Uid of the compileUnit object node</param>
        internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport brivobexOpennessSupport, string parentUId)
        {
            // Each NewLine value is expanded into Environment.NewLine line breaks, bounded by the
            // support object's MaxNumLinesPerNode; brivobexOpennessSupport must not be null.
            SpecialTextOpns.ImportBRIVOBEX(new NewLineAttributesOpns(), sb, xmlReader, brivobexOpennessSupport.MaxNumLinesPerNode, parentUId, System.Environment.NewLine);
        }

        /// <summary>
        /// Clone method
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public override object Clone()
        {
            return new NewLineOpns(this);
        }
    }
}
