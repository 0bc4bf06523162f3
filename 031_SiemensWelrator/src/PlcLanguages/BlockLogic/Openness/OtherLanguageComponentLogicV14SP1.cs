/*
 * Writes and reads a Component element and its Access children behind the ICalculateInterface
 * Export and Import methods. Export writes the component's attributes followed by its Access
 * entries. Import first reads the name and access modifiers from the attributes of the Component
 * start tag. It then walks the remaining nodes and hands each Access element to an AccessOpns
 * built with an access importer chosen by schema version. Both entry points are virtual; the V15
 * class overrides Import.
 */
using System;
using System.Xml;

using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.BlockLogic;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using SimpleAccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier;
using AccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Supports the logic for exporting and importing blocks in STL, LAD,
    /// FBD as well as data type blocks to be used for V14 SP1.
    /// </summary>
    internal class OtherLanguageComponentLogicV14SP1 : ICalculateInterface
    {
        /// <summary>
        /// The cast requires opns.Attributes to be a GeneralAttributesOpns. Access children are
        /// written only when the list reports itself defined, so an undefined list gives a
        /// Component with attributes only.
        /// </summary>
        private static void ExportV14SP1(XmlWriter xmlWriter, CompileUnitExportFlags flags, ComponentOpns opns, ProgrammingLanguage language = ProgrammingLanguage.STL)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }

            xmlWriter.WriteStartElement("Component");

            //export (ATTRIBUTES etc.)
            ((GeneralAttributesOpns)(opns.Attributes)).Export(xmlWriter, flags);

            AccessListOpns accessSignature = opns.AccessList;
            if (accessSignature != null && accessSignature.IsAccessListDefined)
            {
                //export Access
                foreach (AccessOpns access in accessSignature.AccessList)
                {
                    access.Export(xmlWriter, flags);
                }
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// opns must be a ComponentOpns, and its own Language is passed on.
        /// </summary>
        public virtual void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }
            ExportV14SP1(xmlWriter, flags, (ComponentOpns)opns, opns.Language);
        }

        /// <summary>
        /// Expects xmlReader on an Access start element. The item is read from a subtree, while the
        /// schema check runs on the outer reader: schema version 1 uses the V14SP1 access logic and
        /// anything else uses the V15 one. Skip leaves the outer reader on the node after the
        /// Access end tag, which the caller must not read past again.
        /// </summary>
        private static void ImportAccessList(AccessListOpns accessListOpns, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, int accessCount)
        {
            if (!accessListOpns.IsAccessListDefined)
            {
                accessListOpns.AccessList = new List<AccessOpns>();
            }


            XmlReader subtree = xmlReader.ReadSubtree();
            subtree.MoveToContent();
            //Schema v1
            ICalculateInterface accessImporter = new OtherLanguageAccessLogicV15();
            if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
                accessImporter = new OtherLanguageAccessLogicV14SP1();
            AccessOpns importResult = new AccessOpns(accessImporter, subtree, language, parentUId, accessCount);
            if (importResult != null)
            {
                accessListOpns.AccessList.Add(importResult);
            }
            xmlReader.Skip();
        }

        /// <summary>
        /// Folds a comma-separated list of names into flags, trimming each one and matching
        /// case-sensitively. None clears what came before, so "Periphery, None, QualityInformation"
        /// yields only QualityInformation, while "Periphery, QualityInformation" sets both. Any
        /// other token is reported with uId, including the empty one after a trailing comma.
        /// </summary>
        private static SimpleAccessModifier SimpleAccessMapper(string simpleAccessModifierString, string uId)
        {
            SimpleAccessModifier smc = SimpleAccessModifier.None;
            string[] modifiers = simpleAccessModifierString.Split(new char[] { ',' });
            foreach (string s in modifiers)
            {
                string trimmed = s.Trim();
                switch (trimmed)
                {
                    case "None":
                        smc = SimpleAccessModifier.None;
                        break;
                    case "Periphery":
                        smc |= SimpleAccessModifier.Periphery;
                        break;
                    case "QualityInformation":
                        smc |= SimpleAccessModifier.QualityInformation;
                        break;
                    default:
                        OpnsStaticHelper2.ThrowWrongTypeException("SimpleAccessModifier", typeof(SimpleAccessModifier).ToString(), trimmed, uId);
                        break;
                }
            }
            return smc;
        }

        /// <summary>
        /// Reads attributes of the current node, so the reader must still be on the Component start
        /// tag. Name is required and checked by CheckForName. Each modifier is set, and its Defined
        /// flag raised, only when its attribute is present and non-empty.
        /// </summary>
        private static ComponentAttributesOpns ImportAttributes(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            ComponentAttributesOpns result = new ComponentAttributesOpns();
            result.Name = xmlReader.GetAttribute("Name");

            string sliceAccessModifier = xmlReader.GetAttribute("SliceAccessModifier");
            string simpleAccessModifier = xmlReader.GetAttribute("SimpleAccessModifier");

            if (string.IsNullOrEmpty(result.Name))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingName", (MultilingualText)"Component", (MultilingualText)parentUId);
            }
            Siemens.Welrator.PlcLanguages.BlockLogic.OpnsStaticHelper.CheckForName(result.Name, "Name", "Component", parentUId);

            if (!string.IsNullOrEmpty(simpleAccessModifier))
            {
                result.SimpleAccessModifier = SimpleAccessMapper(simpleAccessModifier, parentUId);
                result.IsSimpleAccessModifierDefined = true;
            }
            if (!string.IsNullOrEmpty(sliceAccessModifier))
            {
                AccessModifier am;
                if (Enum.TryParse(sliceAccessModifier, out am))
                {
                    result.SliceAccessModifier = am;
                    result.IsSliceAccessModifierDefined = true;
                }
                else
                {
                    OpnsStaticHelper2.ThrowWrongTypeException("SliceAccessModifier", typeof(AccessModifier).ToString(), sliceAccessModifier, parentUId);
                }
            }
            return result;
        }

        /// <summary>
        /// Attributes are read before the loop moves the reader. The loop is skipped for an empty
        /// Component tag. Otherwise it runs until Read returns false, so xmlReader must end with
        /// the Component. Nodes other than Access elements are ignored.
        /// </summary>
        private static void ImportV14Sp1(ComponentOpns component, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, int accessCount)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            //Schema V1:ATTRIBUTES
            component.Attributes = ImportAttributes(xmlReader, parentUId);

            //Shema v1:Access
            //For LAD,FBD and STL blocks expected content is Access
            component.AccessList = new AccessListOpns();

            bool reRead = false;
            while ((xmlReader.IsEmptyElement == false
                    || (xmlReader.Name != "Component")) &&
                    (reRead || xmlReader.Read()))
            {
                // After ImportAccessList the reader already sits on the next node. reRead
                // suppresses one Read so that node is still examined, for example an adjacent
                // Access element.
                reRead = false;
                if (xmlReader.Name == "Access"
                    && xmlReader.NodeType == XmlNodeType.Element)
                {
                    // The incoming accessCount is overwritten, so every Access is imported with 1.
                    accessCount = 1;
                    ImportAccessList(component.AccessList, xmlReader, language, parentUId, accessCount);
                    reRead = true;
                }
            }
        }

        /// <summary>
        /// extraParams must be a boxed int carrying the access count. Language is stored on opns
        /// only after the import returns without throwing.
        /// </summary>
        public virtual void Import(IOpnsClass opns, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
        {
            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }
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
            ImportV14Sp1((ComponentOpns)opns, xmlReader, language, parentUId, accessCount);
            opns.Language = language;
        }
    }
}
