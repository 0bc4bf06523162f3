/*
 * Extends the V14 SP1 parameter logic with a V15 import path and keeps the inherited export.
 * Import rejects BRIVOBEX and checks its arguments, then calls ImportV15, which reads the
 * Parameter element into a ParameterOpns. ImportV15 keeps the base order of children
 * (IntegerAttribute, StringAttribute, comments, Access, comments) but adds several rules.
 * Attributes are read into the object's existing Attributes instance, and later errors are
 * reported under the parameter's own UId. BooleanAttribute is rejected, and NewLine and Blank
 * elements are collected with the comments.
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
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.SourceTarget;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Automation.Opns.Mapper;
using Siemens.Welrator.Lang.DeviceTypes.DOL;
using Siemens.Welrator.Lang.DeviceTypes.Converter;
using Siemens.Automation.IdentManager;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.Internal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    class OtherLanguageParameterLogicV15 : OtherLanguageParameterLogicV14SP1
    {
        public override void Import(
            IOpnsClass opns,
            XmlReader xmlReader,
            ProgrammingLanguage language,
            String parentUId,
            Object extraParams)
        {
            // BRIVOBEX parameters are handled elsewhere. This check also means the Token branches
            // further down always reject Token.
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                throw new BlockLogicException("This import method must not be used for BRIVOBEX!");
            }

            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }

            if (!(opns is ParameterOpns))
            {
                throw new ArgumentException("opns is not ParameterOpns");
            }

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // Unlike the base class, a null extraParams is allowed and means an access count of
            // zero. Any other value must be a boxed int for the cast.
            int accessCount = 0;

            if (extraParams != null)
            {
                accessCount = (int)extraParams;
            }

            this.ImportV15(
                (ParameterOpns)opns,
                xmlReader,
                parentUId,
                accessCount,
                language);

            opns.Language = language;
        }

        /// <summary>
        /// Protected so that derived logic can call it directly, which is why it repeats the
        /// BRIVOBEX and null-reader guards of Import. The reader must be on the Parameter start
        /// tag, and parameter.Attributes must already exist, because it is filled in place.
        /// </summary>
        protected void ImportV15(ParameterOpns parameter, XmlReader xmlReader, String parentUId, int accessCount, ProgrammingLanguage language)
        {
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                throw new BlockLogicException("This import method must not be used for BRIVOBEX!");
            }

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // The language is set before anything is parsed, so the attribute import and all
            // nested imports see it on the object.
            parameter.Language = language;
            // Attributes are imported into the existing object instead of being built and assigned
            // at the end, so a failure later on leaves them partly or fully updated.
            parameter.Attributes.Import(xmlReader, parentUId);

            // When the parameter has a UId, it replaces the caller's parentUId, so errors from the
            // children of this parameter name the parameter itself.
            if (parameter.Attributes.IsUIdDefined)
            {
                parentUId = parameter.Attributes.UId.ToString();
            }

            xmlReader.Read();

            // BooleanAttribute is checked before IntegerAttribute, between IntegerAttribute and
            // StringAttribute, and after StringAttribute. So, for example, IntegerAttribute
            // followed by BooleanAttribute fails with the not-supported error naming
            // BooleanAttribute, instead of the general unexpected-tag error.
            if (xmlReader.Name == "BooleanAttribute")
            {
                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", xmlReader.Name, parentUId);
            }
            else if (xmlReader.Name == "IntegerAttribute")
            {
                parameter.NumBLsIntegerAttribute = AttributeTagHandlerOpns<int>.Import(xmlReader, parentUId);

                if (parameter.NumBLsIntegerAttribute != null)
                {
                    parameter.NumBLsIntegerAttribute.CheckNameAndThrowException("NumBLs", parentUId);
                    parameter.IsNumBLsIntegerAttributeDefined = true;
                }

                xmlReader.Read();
            }
            if (xmlReader.Name == "BooleanAttribute")
            {
                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", xmlReader.Name, parentUId);
            }
            else if (xmlReader.Name == "StringAttribute")
            {
                parameter.InterfaceFlagsStringAttribute = AttributeTagHandlerOpns<InterfaceFlags>.Import(xmlReader, parentUId);

                if (parameter.InterfaceFlagsStringAttribute != null)
                {
                    parameter.InterfaceFlagsStringAttribute.CheckNameAndThrowException("InterfaceFlags", parentUId);
                    parameter.IsInterfaceFlagsStringAttributeDefined = true;
                }

                xmlReader.Read();
            }

            if (xmlReader.Name == "BooleanAttribute")
            {
                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", xmlReader.Name, parentUId);
            }

            // The comment loops also take NewLine and Blank elements, and each one is imported
            // through CommentGOpns.Import into the same list as the comments, keeping the order of
            // the document.
            while (
                xmlReader.Name == "Comment"
                || xmlReader.Name == "LineComment"
                || xmlReader.Name == "NewLine"
                || xmlReader.Name == "Blank"
                || xmlReader.Name == "Token")
            {
                // End tags matching these names are only read over. Each start element becomes one
                // entry, and the list is created on the first of them.
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "Token" && language != ProgrammingLanguage.BRIVOBEX)
                    {
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", xmlReader.Name, parentUId);
                    }

                    if (!parameter.IsTopCommentListDefined)
                    {
                        parameter.TopCommentList = new List<CommentGOpns>();
                        parameter.IsTopCommentListDefined = true;
                    }

                    parameter.TopCommentList.Add(CommentGOpns.Import(xmlReader, parentUId, language));
                }

                xmlReader.Read();
            }

            // The Access child is handled as in the base class: a subtree reader goes to the
            // access logic chosen by schema version, then Skip moves past the element.
            if (xmlReader.Name == "Access")
            {
                XmlReader subTreeReader = xmlReader.ReadSubtree();
                subTreeReader.MoveToContent();
                ICalculateInterface access = new OtherLanguageAccessLogicV15();
                if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
                {
                    access = new OtherLanguageAccessLogicV14SP1();
                }
                parameter.Access = new AccessOpns(access, subTreeReader, language, parentUId, accessCount);
                parameter.IsAccessDefined = true;
                xmlReader.Skip();
            }

            while (
                xmlReader.Name == "Comment"
                || xmlReader.Name == "LineComment"
                || xmlReader.Name == "NewLine"
                || xmlReader.Name == "Blank"
                || xmlReader.Name == "Token")
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "Token" && language != ProgrammingLanguage.BRIVOBEX)
                    {
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", xmlReader.Name, parentUId);
                    }

                    if (!parameter.IsBottomCommentListDefined)
                    {
                        parameter.BottomCommentList = new List<CommentGOpns>();
                        parameter.IsBottomCommentListDefined = true;
                    }

                    parameter.BottomCommentList.Add(CommentGOpns.Import(xmlReader, parentUId, language));
                }

                xmlReader.Read();
            }

            // On success the reader stands on the Parameter end tag, or reports None. Attributes
            // are not reassigned here, since they were imported in place at the start.
            if (xmlReader.NodeType != XmlNodeType.EndElement || xmlReader.Name != "Parameter")
            {
                if (xmlReader.NodeType != XmlNodeType.None)
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_UnexpectableTag", parentUId);
                }
            }
        }
    }
}
