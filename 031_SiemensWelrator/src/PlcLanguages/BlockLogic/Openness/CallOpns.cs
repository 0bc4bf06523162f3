using System;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Intermediate model of one Call element: its UId, the required CallInfo, and an optional part
    /// sequence.
    /// </summary>
    internal class CallOpns
    {
        /// <summary>
        /// Gets or sets the attributes (UID) of the call.
        /// </summary>
        public CallAttributesOpns Attributes { get; set; }

        /// <summary>
        /// Gets or sets the caller interface of the call.
        /// </summary>
        public CallInfoOpns CallInfo { get; set; }

        /// <summary>
        /// Gets or sets the subparts of the call.
        /// </summary>
        public PartSequenceGOpns PartSequenceG { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the subparts of the call are defined.
        /// </summary>
        public bool IsPartSequenceGDefined { get; set; }

        /// <summary>
        /// Imports the call element from xml
        /// </summary>
        /// <param name="xmlReader">The XmlReaders current position has to be on a call element.</param>
        /// <param name="parentUId">the UId of the parent element</param>
        /// <param name="language"></param>
        /// <returns></returns>
        public static CallOpns Import(XmlReader xmlReader, string parentUId, ProgrammingLanguage language)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            var callOpns = new CallOpns();
            callOpns.Attributes = CallAttributesOpns.Import(xmlReader, parentUId);
            // From here on, errors and child imports use the call's own UId as the parent id.
            parentUId = callOpns.Attributes.UId.ToString();
            bool callInfoExpected = true;
            bool skipRead = false;

            // The loop stops at once on <Call/>, and otherwise at the end of input. It never tests
            // for the Call end tag itself.
            while (!((xmlReader.IsEmptyElement) && (xmlReader.Name == "Call"))
                   && (skipRead || xmlReader.Read()))
            {
                skipRead = false;
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // The first child element must be CallInfo or BooleanAttribute; anything else
                    // means the mandatory CallInfo is missing.
                    if (callInfoExpected && ((xmlReader.Name != "CallInfo") && (xmlReader.Name != "BooleanAttribute")))
                    {
                        throw new UserException(
                            "FeedbackOpenness",
                            "Openness_Feedback_MissingMandatoryElement",
                            new MultilingualText[] { "CallInfo", "Call", parentUId });
                    }

                    // Any element other than CallInfo, including a BooleanAttribute, goes to the
                    // part sequence import below.
                    if (xmlReader.Name == "CallInfo")
                    {
                        var reader = xmlReader.ReadSubtree();
                        reader.MoveToContent();

                        // Only via interface accessible.
                        ICalculateInterface calculateInterface = new OtherLanguageCallInfoLogicV15();
                        if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
                        {
                            calculateInterface = new OtherLanguageCallInfoLogicV14SP1();
                        }

                        callOpns.CallInfo = new CallInfoOpns(calculateInterface, reader, language, parentUId, null);
                        // CallInfoOpns reads through a subtree reader, so the outer reader must
                        // skip the element itself. skipRead then stops the loop from passing over
                        // the following sibling.
                        xmlReader.Skip();
                        skipRead = true;
                    }
                    else
                    {
                        // This branch does not set skipRead, so the loop's next Read() continues
                        // from wherever PartSequenceGOpns.Import left the reader.
                        callOpns.PartSequenceG = PartSequenceGOpns.Import(xmlReader, parentUId);
                        callOpns.IsPartSequenceGDefined = true;
                    }

                    // After the first element, CallInfo is no longer required to come next.
                    callInfoExpected = false;
                }
            }

            return callOpns;
        }

        /// <summary>
        /// Builds the engineering-tool call part from imported data after validating it. Every
        /// validation throws before AddCallPart, so a rejected call adds no partial part to the
        /// network writer.
        /// </summary>
        internal static void Create(
            CreateDependency dependency,
            CallOpns callOpns,
            IExchangeNetEOM eomNetWriter)
        {
            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }

            if (dependency.CompileUnit == null)
            {
                throw new ArgumentException("dependency.CompileUnit == null", "dependency");
            }

            if (callOpns == null)
            {
                throw new ArgumentNullException("callOpns");
            }

            if (eomNetWriter == null)
            {
                throw new ArgumentNullException("eomNetWriter");
            }

            dependency.parentUId = callOpns.Attributes.UId.ToString();
            var language = dependency.CompileUnit.ProgrammingLanguage;
            var callInfoOpns = callOpns.CallInfo;

            // check if any IntegerAttribute defined in block interface
            if (callInfoOpns.IsBlockNumberIntegerAttributeDefined && !callInfoOpns.BlockNumberIntegerAttribute.Attributes.IsInformative)
            {
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_FeedBack_NotSupportedIntegerAttribute",
                    new MultilingualText[] { dependency.parentUId });
            }

            // check if Multiinstance with comment found
            if (callInfoOpns.IsParameterListDefined)
            {
                foreach (var instance in callInfoOpns.ParameterList)
                {
                    // Top or bottom comments on parameters are rejected only for the languages
                    // IsKopFup reports; other languages accept them.
                    if (instance.IsTopCommentListDefined || instance.IsBottomCommentListDefined)
                    {
                        if (OpnsStaticHelper2.IsKopFup(language))
                        {
                            throw new UserException(
                                "FeedbackOpenness",
                                "Opns_Fbk_NotSupportedNode",
                                new MultilingualText[] { "Comment", "Parameter", language.ToString(), dependency.parentUId });
                        }
                    }
                }
            }

            // create a Call element
            var callPart = eomNetWriter.AddCallPart();
            callPart.AddUId(callOpns.Attributes.UId);

            // Uid and OperationID start at 0, and SecondUid stays at its default unless a UId is
            // generated below.
            var creatParams = new CreateParameters { Dependency = dependency, Uid = 0, OperationID = 0 };
            // set to default, if there are no ident in CallInfo.
            creatParams.BlockInterfaceInfoUid = callOpns.Attributes.UId;
            creatParams.ParentUid = dependency.parentUId;

            // comment before token
            CallInfoOpns.SetComments(callInfoOpns, creatParams, language);

            if (callInfoOpns.IsTokenDefined)
            {
                TokenOpns.Create(callInfoOpns.Token, language, creatParams.ParentUid);
            }

            // Reference to an Instance obj
            // if we have multi-instance
            if (callInfoOpns.IsInstanceDefined && callInfoOpns.Instance != null)
            {
                var identData = InstanceOpns.Create(callInfoOpns.Instance, creatParams, language);
                if (identData != null)
                {
                    var instRef = callPart.AddInstanceReference();
                    instRef.AddIdentData(identData);
                    var instanceOpns = callInfoOpns.Instance.SymbolTInstanceT?.Attributes;
                    // With UId checking on, an instance without a UId gets one more than the
                    // largest UId seen in the XML. For example, if the largest is 41, it gets 42.
                    // That value is added to the set so the next generated UId is unique too.
                    if (GeneralAttributesOpns.IsUidCheckEnabled && instanceOpns != null && !instanceOpns.IsUIdDefined)
                    {
                        instanceOpns.UId = GeneralAttributesOpns.UidsFromOpennessXml.Max() + 1;
                        creatParams.SecondUid = instanceOpns.UId;
                        GeneralAttributesOpns.UidsFromOpennessXml.Add(instanceOpns.UId);
                        instanceOpns.IsUIdDefined = true;
                    }
                    instRef.AddUId(creatParams.SecondUid);
                }
            }

            // Create IdentData Nodes for MM-DBs Instances
            var callInfoData = CallInfoOpns.CreateIdentDataForCall(callOpns.CallInfo, creatParams, null);
            callPart.AddCallInfoData(callInfoData);

            if (callOpns.PartSequenceG != null)
            {
                PartSequenceGOpns.Create(dependency, callOpns.PartSequenceG, callPart);
            }
        }

        /// <summary>
        /// exports a complete call element to xml
        /// </summary>
        /// <param name="writer">the xmlWriter, the export goes to</param>
        /// <param name="flags">the exportflags used for the export</param>
        /// <param name="callOpns">the callopns, wich need to be exported to xml</param>
        /// <param name="language"></param>
        public static void Export(
            XmlWriter writer,
            CompileUnitExportFlags flags,
            CallOpns callOpns,
            ProgrammingLanguage language = ProgrammingLanguage.Unknown)
        {
            // check parameters
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (callOpns == null)
            {
                throw new ArgumentNullException("callOpns");
            }

            writer.WriteStartElement("Call");
            CallAttributesOpns.Export(writer, flags, callOpns.Attributes, language);

            if (callOpns.CallInfo != null)
            {
                callOpns.CallInfo.Language = language;
                callOpns.CallInfo.Export(writer, flags);
            }

            if (callOpns.IsPartSequenceGDefined)
            {
                PartSequenceGOpns.Export(writer, flags, callOpns.PartSequenceG, language);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Checks the call opns object
        /// </summary>
        /// <param name="callOpns">the opnsobject to check</param>
        internal static void CheckOnOpnsImport(CallOpns callOpns)
        {
            // check parameter
            if (callOpns == null)
            {
                throw new ArgumentNullException("callOpns");
            }
        }
    }
}
