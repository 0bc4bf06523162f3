/*
 * Converts one interface parameter between its Openness XML form and a ParameterOpns object, under
 * the V14 SP1 layout. Export writes a Parameter element from the object's attributes, optional
 * NumBLs and InterfaceFlags tags, top comments, an Access child and bottom comments. Import reads
 * the same children back in that fixed order, then checks that the reader has stopped on the
 * closing Parameter tag. The public Export and Import methods check their arguments and forward to
 * private static workers, which other logic classes can reuse through the ICalculateInterface
 * contract. The Access child is handed to a separate access logic object, chosen by the schema
 * version of the XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.SourceTarget.LADFBDFunctionBlock;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.Model.Internal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Hwcn;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Automation.Opns.Mapper;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.BlockModel2Brick.Manager;
using Siemens.Welrator.Lang.Types.DOLExternal.TimeDataTypeInterface;
using Siemens.Welrator.Lang.Model.Interfaces;
using Siemens.Welrator.Lang.DeviceTypes.Converter;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    class OtherLanguageParameterLogicV14SP1 : ICalculateInterface
    {
        /// <summary>
        /// Writes nothing at all when CanExport rejects the flags, so a caller cannot rely on a
        /// Parameter element being present. The language argument is not read; comment and access
        /// output use parameter.Language instead.
        /// </summary>
        private static void ExportV14SP1(XmlWriter xmlWriter, CompileUnitExportFlags flags, ParameterOpns parameter, ProgrammingLanguage language = ProgrammingLanguage.Undefined)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            if (parameter.CanExport(flags))
            {
                xmlWriter.WriteStartElement("Parameter");

                ParameterAttributesOpns.Export(xmlWriter, (ParameterAttributesOpns)parameter.Attributes);

                // NumBLs and InterfaceFlags are written only when the flags ask for read-only data
                // as well, even if the parameter has them defined.
                if (parameter.IsNumBLsIntegerAttributeDefined && OpnsStaticHelper2.WithReadOnly(flags))
                {
                    AttributeTagHandlerOpns<int>.Export(xmlWriter, flags, parameter.NumBLsIntegerAttribute);
                }

                if (parameter.IsInterfaceFlagsStringAttributeDefined && OpnsStaticHelper2.WithReadOnly(flags))
                {
                    AttributeTagHandlerOpns<InterfaceFlags>.Export(xmlWriter, flags, parameter.InterfaceFlagsStringAttribute);
                }

                if (parameter.IsTopCommentListDefined)
                {
                    // Comments are not allowed on parameters in LAD/FBD languages, so export fails
                    // with a user-facing error rather than writing XML that could not be imported
                    // again.
                    if (OpnsStaticHelper2.IsKopFup(parameter.Language))
                    {
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedNode", "Comment", "Parameter", parameter.Language.ToString(), String.Empty);
                    }
                    CommentGOpns.Export(xmlWriter, flags, parameter.TopCommentList, parameter.Language);
                }

                if (parameter.IsAccessDefined)
                {
                    // Access takes the parameter's language before exporting, so the nested output
                    // is formatted for the same language.
                    parameter.Access.Language = parameter.Language;
                    parameter.Access.Export(xmlWriter, flags);

                    // Bottom comments are written only inside the Access branch, so a parameter
                    // without an Access never emits its bottom comment list.
                    if (parameter.IsBottomCommentListDefined)
                    {
                        if (OpnsStaticHelper2.IsKopFup(parameter.Language))
                        {
                            throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedNode", "Comment", "Parameter", parameter.Language.ToString(), String.Empty);
                        }
                        CommentGOpns.Export(xmlWriter, flags, parameter.BottomCommentList, parameter.Language);
                    }
                }

                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Casts opns to ParameterOpns after the type check and takes the language from opns
        /// itself, not from the caller.
        /// </summary>
        public virtual void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }

            if (!(opns is ParameterOpns))
            {
                throw new ArgumentException("opns is not ParameterOpns");
            }

            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }


            ExportV14SP1(xmlWriter, flags, (ParameterOpns)opns, opns.Language);
        }

        /// <summary>
        /// The reader must be positioned on the Parameter start tag. Children are matched in a
        /// fixed order: IntegerAttribute, StringAttribute, comments, Access, comments. A child out
        /// of that order is not recognised and reaches the final check. For example,
        /// StringAttribute followed by IntegerAttribute imports the string, leaves the reader on
        /// IntegerAttribute, and throws the unexpected-tag error.
        /// </summary>
        private static void ImportV14Sp1(ParameterOpns parameter, XmlReader xmlReader, ProgrammingLanguage language, String parentUId, int accessCount)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // Attributes are read while the reader is still on the Parameter start tag, because
            // the following Read moves it to the first child.
            ParameterAttributesOpns importedAttributes = ImportAttributes(xmlReader, parentUId);
            xmlReader.Read();

            if (xmlReader.Name == "IntegerAttribute")
            {
                parameter.NumBLsIntegerAttribute = AttributeTagHandlerOpns<int>.Import(xmlReader, parentUId);

                // When the handler returns null, the defined flag stays false and export later
                // skips the tag, but the reader still moves past it.
                if (parameter.NumBLsIntegerAttribute != null)
                {
                    parameter.NumBLsIntegerAttribute.CheckNameAndThrowException("NumBLs", parentUId);
                    parameter.IsNumBLsIntegerAttributeDefined = true;
                }

                xmlReader.Read();
            }

            if (xmlReader.Name == "StringAttribute")
            {
                parameter.InterfaceFlagsStringAttribute = AttributeTagHandlerOpns<InterfaceFlags>.Import(xmlReader, parentUId);

                if (parameter.InterfaceFlagsStringAttribute != null)
                {
                    parameter.InterfaceFlagsStringAttribute.CheckNameAndThrowException("InterfaceFlags", parentUId);
                    parameter.IsInterfaceFlagsStringAttributeDefined = true;
                }

                xmlReader.Read();
            }

            while (xmlReader.Name == "Comment" || xmlReader.Name == "LineComment")
            {
                // Only start elements are imported; the end tags of Comment and LineComment also
                // match the loop condition and are just read over.
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // The list is created on the first comment only, so a parameter with no top
                    // comments keeps a null list and a false flag.
                    if (!parameter.IsTopCommentListDefined)
                    {
                        parameter.TopCommentList = new List<CommentGOpns>();
                        parameter.IsTopCommentListDefined = true;
                    }

                    parameter.TopCommentList.Add(CommentGOpns.Import(xmlReader, parentUId, language));
                }

                xmlReader.Read();
            }

            if (xmlReader.Name == "Access")
            {
                // The Access element is parsed through a subtree reader, so the access logic
                // cannot read past the Access end tag.
                XmlReader subTreeReader = xmlReader.ReadSubtree();
                subTreeReader.MoveToContent();
                ICalculateInterface access = new OtherLanguageAccessLogicV15();
                // V15 access logic is the default, and V14 SP1 logic is used only when the XML
                // declares schema version V1.
                if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
                {
                    access = new OtherLanguageAccessLogicV14SP1();
                }
                parameter.Access = new AccessOpns(access, subTreeReader, language, parentUId, accessCount);
                parameter.IsAccessDefined = true;
                // Skip moves the outer reader past the whole Access element, whatever position the
                // subtree reader ended on, so the bottom comment loop starts on the next sibling.
                xmlReader.Skip();
            }

            while (xmlReader.Name == "Comment" || xmlReader.Name == "LineComment")
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (!parameter.IsBottomCommentListDefined)
                    {
                        parameter.BottomCommentList = new List<CommentGOpns>();
                        parameter.IsBottomCommentListDefined = true;
                    }

                    parameter.BottomCommentList.Add(CommentGOpns.Import(xmlReader, parentUId, language));
                }

                xmlReader.Read();
            }

            // Import is accepted on the Parameter end tag, or on NodeType None, which a reader
            // reports once it has run out of nodes; any other node raises the unexpected-tag
            // error.
            if (xmlReader.NodeType != XmlNodeType.EndElement || xmlReader.Name != "Parameter")
            {
                if (xmlReader.NodeType != XmlNodeType.None)
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_UnexpectableTag", parentUId);
                }
            }

            // Attributes are assigned only after all children have parsed, so an exception above
            // leaves the parameter's previous Attributes in place.
            parameter.Attributes = importedAttributes;
        }

        /// <summary>
        /// Reads Name, Section, Type and TemplateReference from the current element. Type and
        /// TemplateReference are stored as given and may be null.
        /// </summary>
        private static ParameterAttributesOpns ImportAttributes(XmlReader xmlReader, String parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            ParameterAttributesOpns attributesOpns = new ParameterAttributesOpns();
            attributesOpns.Name = xmlReader.GetAttribute("Name");
            String sectionString = xmlReader.GetAttribute("Section");
            attributesOpns.Type = xmlReader.GetAttribute("Type");
            attributesOpns.TemplateReference = xmlReader.GetAttribute("TemplateReference");

            // A missing or empty Name is rejected. Any other name still goes through the name
            // check before the attributes are returned.
            if (String.IsNullOrEmpty(attributesOpns.Name))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingName", "Parameter", parentUId);
            }
            else
            {
                OpnsStaticHelper.CheckForName(attributesOpns.Name, "Name", "Parameter", parentUId);
            }

            // Section is optional. When it is present, its text must parse as a Section enum
            // member, with the same case; otherwise the wrong-type error is raised.
            if (sectionString != null)
            {
                Section section;
                Boolean parseResult = Enum.TryParse(sectionString, out section);
                if (!parseResult)
                {
                    OpnsStaticHelper2.ThrowWrongTypeException("Section", typeof(Section).ToString(), sectionString, parentUId);
                }
                attributesOpns.Section = section;
            }

            return attributesOpns;
        }

        public virtual void Import(
            IOpnsClass opns,
            XmlReader xmlReader,
            ProgrammingLanguage language,
            String parentUId,
            Object extraParams)
        {
            // A null opns fails this type check too, so it produces an ArgumentException rather
            // than an ArgumentNullException.
            if (!(opns is ParameterOpns))
            {
                throw new ArgumentException("opns parameter must be ParameterOpns");
            }

            if (extraParams == null)
            {
                throw new ArgumentNullException("extraParams");
            }

            // extraParams must carry a boxed int, the access count, which is passed on to the
            // AccessOpns built for the Access child.
            if (!(extraParams is int))
            {
                throw new ArgumentException("extraParams must be int! It provides accesscount");
            }

            int accessCount = (int)extraParams;

            ImportV14Sp1((ParameterOpns)opns, xmlReader, language, parentUId, accessCount);
            // The language is stored on the object only after a successful import. Nested comments
            // and access already received it as an argument.
            opns.Language = language;
        }
    }
}
