using System;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Both accessOpns and tokenOpns can be defined as initial value but that is not checked in an import.
    /// The BRIVOBEX and LAD importer require both entities with separatly but STL nedds that object together. This entity will be used by
    /// STL.
    /// </summary>
    public class AndTokenOpns
    {
        /// <summary>
        /// Gets or sets the access opns.
        /// </summary>
        public AccessOpns Access { get; set; }

        /// <summary>
        /// Permits to know if the initial value was imported with an Access attribute.
        /// </summary>
        public Boolean IsAccessDefined { get; set; }

        /// <summary>
        /// Gets or sets the token opnse.
        /// </summary>
        public TokenOpns Token { get; set; }

        /// <summary>
        /// Permits to know if the initial value was imported with a Token attribute.
        /// </summary>
        public Boolean IsTokenDefined { get; set; }

        /// <summary>
        /// Reads one STL Access or Token element at the reader's current position. Any other
        /// element name returns an object with both flags false.
        /// </summary>
        public static AndTokenOpns Import(XmlReader xmlReader, String parentUId, int accessCount)
        {
            if (xmlReader == null)
                throw new ArgumentNullException("xmlReader");

            AndTokenOpns evtaLinndTokenOpns = new AndTokenOpns();

            // We are at the content between <Access I d ="15">hier</Access>
            switch (xmlReader.Name)
            {
                case "Access":
                    {
                        // The subtree reader is handed to the opns constructor, so the outer
                        // reader must not advance until that constructor has finished reading.
                        XmlReader subtreeReader = xmlReader.ReadSubtree();
                        subtreeReader.MoveToContent();
                        // usually skip has to be performed after the read.Subtree because it will invalidate it.
                        ICalculateInterface styleInterface = new OtherLanguageAccessLogicV15();
                        // The schema version is taken from the outer reader, and V1 documents are
                        // read with the V14 SP1 access logic instead of the V15 logic.
                        if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
                            styleInterface = new OtherLanguageAccessLogicV14SP1();

                        evtaLinndTokenOpns.Access = new AccessOpns(styleInterface, subtreeReader, ProgrammingLanguage.STL, parentUId, accessCount);
                        evtaLinndTokenOpns.IsAccessDefined = true;

                        // Skip moves the outer reader past the closing Access tag, so the caller
                        // continues at the next sibling element.
                        xmlReader.Skip();

                        break;
                    }

                case "Token":
                    {
                        // We are at the content between <Token I d ="15">hier</Token>
                        XmlReader subtreeReader = xmlReader.ReadSubtree();
                        subtreeReader.MoveToContent();
                        // usually skip has to be performed after the read.Subtree because it will invalidate it.
                        evtaLinndTokenOpns.Token = new TokenOpns(subtreeReader, ProgrammingLanguage.STL, parentUId, 0);
                        // The token is always imported with access count 0, whatever accessCount
                        // the caller passed in.
                        xmlReader.Skip();
                        evtaLinndTokenOpns.IsTokenDefined = true;

                        break;
                    }
            }

            return evtaLinndTokenOpns;
        }
    }
}
