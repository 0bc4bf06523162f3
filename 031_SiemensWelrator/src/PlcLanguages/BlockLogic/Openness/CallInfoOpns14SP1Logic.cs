/*
 * Two ICalculateInterface implementations read a CallInfo XML element into a CallInfoOpns and
 * write it back out. Import takes the attributes first, then the children in a fixed order: an
 * optional Access element, an optional IntegerAttribute named BlockNumber, an optional
 * DateAttribute named ParameterModifiedTS, and finally any other child elements, each of which is
 * handed to CallInfoOpns.ImportCallInfoContent. The V15 variant repeats this walk but reads the
 * attributes through CallInfoAttributesOpns.Import and then uses the CallInfo's own UId in error
 * messages. Export is shared by both variants; it writes the block number and the timestamp only
 * when the flags include read-only data.
 */
using System;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    // ReSharper disable once InconsistentNaming
    internal class OtherLanguageCallInfoLogicV14SP1 : ICalculateInterface
    {
        // ReSharper disable once IdentifierTypo
        public static CallInfoAttributesOpns ImportAttributes(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            var callInfoAttributes = new CallInfoAttributesOpns();

            // Name is optional: a missing or empty value leaves IsNameDefined false, while a
            // non-empty value is stored and then checked by CheckForName, which reports errors
            // against the CallInfo element and parentUId.
            var name = xmlReader.GetAttribute("Name");
            if (!string.IsNullOrEmpty(name))
            {
                callInfoAttributes.Name = name;
                callInfoAttributes.IsNameDefined = true;

                // check if name is valid
                OpnsStaticHelper.CheckForName(name, "Name", "CallInfo", parentUId);
            }

            // BlockType is mandatory: a missing attribute gives null, and TryParse fails for null
            // or any text that is not a BlockClass member name, which leads to
            // ThrowWrongTypeException. Enum.TryParse also accepts numeric strings.
            var blockType = xmlReader.GetAttribute("BlockType");
            BlockClass blockClass;
            if (!Enum.TryParse(blockType, out blockClass))
            {
                OpnsStaticHelper2.ThrowWrongTypeException("BlockType", typeof(BlockClass).ToString(), blockType, parentUId);
            }
            callInfoAttributes.BlockType = blockClass;
            return callInfoAttributes;
        }

        /// <summary>
        /// The element is written in this order: attributes, BlockNumber, timestamp, comments
        /// before the token, token, comments after the token, instance, then parameters. Each
        /// optional part is written only when its Is...Defined flag is set.
        /// </summary>
        private static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, CallInfoOpns callInfo, ProgrammingLanguage language = ProgrammingLanguage.Unknown)
        {
            // check parameters
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (callInfo == null)
            {
                throw new ArgumentNullException("callInfo");
            }

            xmlWriter.WriteStartElement("CallInfo");

            CallInfoAttributesOpns.Export(xmlWriter, (CallInfoAttributesOpns)callInfo.Attributes);

            // BlockNumber
            if (callInfo.IsBlockNumberIntegerAttributeDefined && OpnsStaticHelper2.WithReadOnly(flags))
            {
                AttributeTagHandlerOpns<ushort>.Export(xmlWriter, flags, callInfo.BlockNumberIntegerAttribute);
            }

            // Timestamp
            if (callInfo.IsParameterModifiedTSDateAttributeDefined && OpnsStaticHelper2.WithReadOnly(flags))
            {
                AttributeTagHandlerOpns<DateTime>.Export(xmlWriter, flags, callInfo.ParameterModifiedTSDateAttribute);
            }

            if (callInfo.IsCommentListBeforeTokenDefined)
            {
                CommentGOpns.Export(xmlWriter, flags, callInfo.CommentListBeforeToken, language);
            }

            if (callInfo.IsTokenDefined)
            {
                TokenOpns.Export(xmlWriter, flags, callInfo.Token);
            }

            if (callInfo.IsCommentListAfterTokenDefined)
            {
                CommentGOpns.Export(xmlWriter, flags, callInfo.CommentListAfterToken, language);
            }

            if (callInfo.IsInstanceDefined)
            {
                // The instance takes callInfo.Language, while the parameters below take the
                // language argument; through the public Export both carry callInfo.Language.
                callInfo.Instance.Language = callInfo.Language;
                callInfo.Instance.Export(xmlWriter, flags);
            }

            if (callInfo.IsParameterListDefined)
            {
                foreach (var parameter in callInfo.ParameterList)
                {
                    parameter.Language = language;
                    parameter.Export(xmlWriter, flags);
                }
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// The type check turns a wrong IOpnsClass into an ArgumentException before any XML is
        /// written, and the call then delegates with the object's own Language.
        /// </summary>
        public virtual void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (opns == null)
            {
                throw new ArgumentNullException(nameof(opns));
            }

            if (!(opns is CallInfoOpns info))
            {
                throw new ArgumentException("opns is not CallInfoOpns");
            }

            var callInfo = info;
            Export(xmlWriter, flags, callInfo, callInfo.Language);
        }

        private static void Import(
            CallInfoOpns callInfo,
            XmlReader xmlReader,
            string parentUId,
            int accessCount,
            ProgrammingLanguage language)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // The language is stored before the children are imported, so it is already set while
            // they are read.
            callInfo.Language = language;

            // Attributes
            callInfo.Attributes = ImportAttributes(xmlReader, parentUId);

            // A self-closing CallInfo has no children, so import ends once the attributes are
            // read.
            if (xmlReader.IsEmptyElement && xmlReader.Name == "CallInfo")
            {
                return;
            }

            if (!xmlReader.Read())
            {
                return;
            }

            // When skipRead is true, the reader already sits on a node that has not been handled
            // yet, so the loop below must look at it before calling Read again.
            var skipRead = true;

            // Instance
            if (xmlReader.Name == "Access" && xmlReader.NodeType == XmlNodeType.Element)
            {
                var reader = xmlReader.ReadSubtree();
                reader.MoveToContent();

                CallInfoOpns.ImportCallInfoContent(callInfo, reader, parentUId, accessCount, language);
                xmlReader.Read();
            }

            // check if IntegerAttribute is there
            if (xmlReader.Name == "IntegerAttribute")
            {
                // A null result leaves the flag false. A non-null attribute must be named
                // BlockNumber, otherwise CheckNameAndThrowException throws.
                callInfo.BlockNumberIntegerAttribute = AttributeTagHandlerOpns<ushort>.Import(xmlReader, parentUId);
                if (callInfo.BlockNumberIntegerAttribute != null)
                {
                    // check if it is the right block number
                    callInfo.BlockNumberIntegerAttribute.CheckNameAndThrowException("BlockNumber", parentUId);
                    callInfo.IsBlockNumberIntegerAttributeDefined = true;
                }
                // At end of input Read returns false, so skipRead is false and the loop
                // condition's own Read also returns false, which ends the import.
                skipRead = xmlReader.Read();
            }

            // check if DateAttribute is there
            if (xmlReader.Name == "DateAttribute")
            {
                callInfo.ParameterModifiedTSDateAttribute = AttributeTagHandlerOpns<DateTime>.Import(xmlReader, parentUId);
                if (callInfo.ParameterModifiedTSDateAttribute != null)
                {
                    callInfo.ParameterModifiedTSDateAttribute.CheckNameAndThrowException("ParameterModifiedTS", parentUId);
                    callInfo.IsParameterModifiedTSDateAttributeDefined = true;
                }
                skipRead = xmlReader.Read();
            }

            // Whitespace and end tags are passed over by the Read in the condition, and each start
            // element is handed off as a subtree.
            while (skipRead || xmlReader.Read())
            {
                skipRead = false;
                // IsStartElement first moves the reader to the next content node, so whitespace
                // and comments before a start element are skipped.
                if (xmlReader.IsStartElement())
                {
                    var reader = xmlReader.ReadSubtree();
                    reader.MoveToContent();
                    // wenn kein neuer Call Element erstellt wurde, dann ist der Tag falsch gesetzt.
                    if (!CallInfoOpns.ImportCallInfoContent(callInfo, reader, parentUId, accessCount, language))
                    {
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[] { reader.Name, parentUId });
                    }
                    // Skip leaves the outer reader on the node after the whole child element,
                    // which has not been examined yet, so skipRead is set to avoid reading past
                    // it.
                    xmlReader.Skip();
                    skipRead = true;
                }
            }
        }

        public virtual void Import(IOpnsClass opns, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
        {
            if (opns == null)
            {
                throw new ArgumentNullException(nameof(opns));
            }

            if (!(opns is CallInfoOpns info))
            {
                throw new ArgumentException("opns is not CallInfoOpns");
            }

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            var callInfo = info;
            callInfo.Language = language;
            // accessCount starts at zero on every public Import and is only passed on to
            // ImportCallInfoContent.
            var accessCount = 0;

            Import(callInfo, xmlReader, parentUId, accessCount, language);
        }
    }

    // ReSharper disable once InconsistentNaming
    internal class OtherLanguageCallInfoLogicV15 : OtherLanguageCallInfoLogicV14SP1
    {
        /// <summary>
        /// This private static method hides the base one with the same signature. It is reached
        /// only from the override below, because calls to a private static method are bound inside
        /// the class that declares it.
        /// </summary>
        private static void Import(
            CallInfoOpns callInfo,
            XmlReader xmlReader,
            string parentUId,
            int accessCount,
            ProgrammingLanguage language)
        {
            if (callInfo == null)
            {
                throw new ArgumentNullException("callInfo");
            }

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            callInfo.Language = language;

            // The attributes are read by CallInfoAttributesOpns.Import rather than by
            // ImportAttributes, so the rules for Name and BlockType above do not apply here.
            callInfo.Attributes = new CallInfoAttributesOpns();
            callInfo.Attributes.Import(xmlReader, parentUId);
            if (callInfo.Attributes.IsUIdDefined)
            {
                // Once a UId is present, errors raised for the children name this CallInfo instead
                // of its parent; for example, UId 21 turns parentUId into "21".
                parentUId = callInfo.Attributes.UId.ToString();
            }

            if (xmlReader.IsEmptyElement && xmlReader.Name == "CallInfo")
            {
                return;
            }

            if (!xmlReader.Read())
            {
                return;
            }

            bool skipRead = true;

            // Instance
            if (xmlReader.Name == "Access" && xmlReader.NodeType == XmlNodeType.Element)
            {
                var reader = xmlReader.ReadSubtree();
                reader.MoveToContent();

                // As in the base walk, the result for Access is not checked, and later elements go
                // through the loop below.
                CallInfoOpns.ImportCallInfoContent(callInfo, reader, parentUId, accessCount, language);
                xmlReader.Read();
            }

            // check if IntegerAttribute is there
            if (xmlReader.Name == "IntegerAttribute")
            {
                callInfo.BlockNumberIntegerAttribute = AttributeTagHandlerOpns<ushort>.Import(xmlReader, parentUId);
                if (callInfo.BlockNumberIntegerAttribute != null)
                {
                    // check if it is the right block number
                    callInfo.BlockNumberIntegerAttribute.CheckNameAndThrowException("BlockNumber", parentUId);
                    callInfo.IsBlockNumberIntegerAttributeDefined = true;
                }
                skipRead = xmlReader.Read();
            }

            // check if DateAttribute is there
            if (xmlReader.Name == "DateAttribute")
            {
                callInfo.ParameterModifiedTSDateAttribute = AttributeTagHandlerOpns<DateTime>.Import(xmlReader, parentUId);
                if (callInfo.ParameterModifiedTSDateAttribute != null)
                {
                    callInfo.ParameterModifiedTSDateAttribute.CheckNameAndThrowException("ParameterModifiedTS", parentUId);
                    callInfo.IsParameterModifiedTSDateAttributeDefined = true;
                }
                skipRead = xmlReader.Read();
            }

            while (skipRead || xmlReader.Read())
            {
                skipRead = false;
                if (xmlReader.IsStartElement())
                {
                    var reader = xmlReader.ReadSubtree();
                    reader.MoveToContent();

                    // If there is no new call element created, then the tag is set incorrectly.
                    if (!CallInfoOpns.ImportCallInfoContent(callInfo, reader, parentUId, accessCount, language))
                    {
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[] { reader.Name, parentUId });
                    }
                    xmlReader.Skip();
                    skipRead = true;
                }
            }
        }

        /// <summary>
        /// Without this override the inherited public Import would call the base class's private
        /// Import, so the V15 attribute handling would never run.
        /// </summary>
        public override void Import(IOpnsClass opns, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
        {
            if (opns == null)
            {
                throw new ArgumentNullException(nameof(opns));
            }

            if (!(opns is CallInfoOpns info))
            {
                throw new ArgumentException("opns is not CallInfoOpns");
            }

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            var callInfo = info;
            callInfo.Language = language;
            var accessCount = 0;

            Import(callInfo, xmlReader, parentUId, accessCount, language);
        }
    }
}
