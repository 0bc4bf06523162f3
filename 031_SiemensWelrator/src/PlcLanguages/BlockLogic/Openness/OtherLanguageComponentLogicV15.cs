/*
 * Replaces the Component import for the newer schema and inherits Export unchanged. The
 * component's own attribute object parses the start tag, and its UId, when defined, becomes the
 * context for later error messages. Every child start element must be an Access element, which
 * AccessListOpns.AddAccess reads from a subtree.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using System;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Supports the logic for exporting and importing blocks in STL, LAD,
    /// FBD as well as data type blocks to be used for V15 and V16.
    /// The class exports the component with the new features of
    /// the schema 3.2, the opposite of the V14 SP1 version -> OtherLanguageComponentLogicV14SP1
    /// </summary>
    internal class OtherLanguageComponentLogicV15 : OtherLanguageComponentLogicV14SP1
    {
        /// <summary>
        /// component.Attributes must already be set, because this method calls its Import rather
        /// than creating it.
        /// </summary>
        private void ImportV15(ComponentOpns component, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, int accessCount)
        {

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                throw new BlockLogicException("Import method does not supported in BRIVOBEX language!");
            }

            //Schema V3.2:ATTRIBUTES,COMMENT,TITLE
            component.Attributes.Import(xmlReader, parentUId);

            if (component.Attributes.IsUIdDefined)
            {
                parentUId = component.Attributes.UId.ToString();
            }

            //Schema V3.2:ACCESS,DYNAMICACCESS
            component.AccessList = new AccessListOpns();
            bool reRead = false;
            // Runs until Read returns false, so the reader must end with the Component.
            // IsStartElement first moves past whitespace and comments. After an Access, Skip puts
            // the reader on the next node, and reRead stops the next pass from reading past it.
            // Any other start element stops the import with a UserException.
            while (reRead || xmlReader.Read())
            {
                reRead = false;
                if (xmlReader.IsStartElement())
                {
                    if (xmlReader.Name == "Access")
                    {
                        XmlReader subtree = xmlReader.ReadSubtree();
                        subtree.MoveToContent();
                        accessCount = 1;
                        component.AccessList.AddAccess(subtree, language, parentUId, accessCount);
                        reRead = true;
                        xmlReader.Skip();
                    }

                    if (reRead == false)
                    {
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", (MultilingualText)xmlReader.Name, (MultilingualText)parentUId);
                    }
                }
            }

            // Array and ReferenceToArray components require AccessList to be defined after the
            // loop; other kinds accept it undefined.
            DereferenceKindOPNS kind = component.Attributes.DereferenceKind;
            if (kind == DereferenceKindOPNS.Array ||
                kind == DereferenceKindOPNS.ReferenceToArray)
            {
                if (component.AccessList.IsAccessListDefined == false)
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingChild", (MultilingualText)"Access", (MultilingualText)parentUId);
                }
            }
        }

        /// <summary>
        /// Unlike the base Import, a null opns fails the is check and raises ArgumentException
        /// rather than ArgumentNullException.
        /// </summary>
        public override void Import(IOpnsClass opns, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
        {
            if (!(opns is ComponentOpns))
            {
                throw new System.ArgumentException("opns parameter must be ComponentOpns", "opns");
            }
            if (extraParams == null)
            {
                throw new System.ArgumentNullException("extraParams");
            }
            if (!(extraParams is int))
            {
                throw new System.ArgumentException("extraParams must be int! It provides accesscount", "extraParams");
            }
            int accessCount = (int)extraParams;
            ImportV15((ComponentOpns)opns, xmlReader, language, parentUId, accessCount);
            opns.Language = language;
        }
    }
}
