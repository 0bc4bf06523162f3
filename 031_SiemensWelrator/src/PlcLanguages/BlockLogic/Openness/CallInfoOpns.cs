/*
 * Converts CallInfo content between Openness objects and internal EOM ident data in both
 * directions, and supplies equality and cloning. Create walks a CallInfoOpns in token order,
 * producing callee data, comments, an optional comma and an instance DB. Along the way it advances
 * the ActPosition counter shared through CreateParameters. The Fill overloads build a CallInfoOpns
 * from a BRIVOBEX node tree, from STL call data with a running token number, or from ident data.
 * ImportCallInfoContent dispatches one XML child into an IInstructionCallInfo, filing comments
 * before or after the token.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.OpennessInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
    using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    /// <summary>
    /// Represents content of a CallInfo in Openness.
    /// </summary>
    public partial class CallInfoOpns : StructuredOpnsClass, IInstructionCallInfo
    {
        /// <summary>
        /// Gets or sets BlockNumber specified as integer
        /// </summary>
        public AttributeTagHandlerOpns<ushort> BlockNumberIntegerAttribute { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether BlockNumber attribute is defined.
        /// </summary>
        public bool IsBlockNumberIntegerAttributeDefined { get; set; }

        /// <summary>
        /// Gets or sets Date
        /// </summary>
        public AttributeTagHandlerOpns<DateTime> ParameterModifiedTSDateAttribute { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ParameterModifiedTS attribute is defined.
        /// </summary>
        public bool IsParameterModifiedTSDateAttributeDefined { get; set; }

        /// <summary>
        /// Gets or sets CommentListBeforeToken
        /// </summary>
        public IList<CommentGOpns> CommentListBeforeToken { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether CommentListBeforeToken collection is defined.
        /// </summary>
        public bool IsCommentListBeforeTokenDefined { get; set; }

        /// <summary>
        /// Gets or sets Token between multiple input parameters
        /// </summary>
        public TokenOpns Token { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Token is defined.
        /// </summary>
        public bool IsTokenDefined { get; set; }

        /// <summary>
        /// Gets or sets CommentListAfterToken
        /// </summary>
        public IList<CommentGOpns> CommentListAfterToken { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether CommentListAfterToken collection is defined.
        /// </summary>
        public bool IsCommentListAfterTokenDefined { get; set; }

        /// <summary>
        /// Gets or sets Instance
        /// </summary>
        public InstanceOpns Instance { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Instance property is defined.
        /// </summary>
        public bool IsInstanceDefined { get; set; }

        /// <summary>
        /// Gets or sets ParameterList - list of Parameter attributes.
        /// </summary>
        public IList<ParameterOpns> ParameterList { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsParameterListDefined collection is defined.
        /// </summary>
        public bool IsParameterListDefined { get; set; }

        /// <summary>
        /// Creates the ident data for the current CallInfoOpns content.
        /// </summary>
        /// <param name="callInfoOpns">Openness content for call info.</param>
        /// <param name="createParams">Create parameters.</param>
        /// <param name="language">Programming language for block containing the call info.</param>
        /// <param name="accessTypeName">Custom type only if needed.</param>
        /// <returns>IIdentDataEOM object of the callee, null otherwise.</returns>
        internal static IIdentDataEOM Create(
            CallInfoOpns callInfoOpns,
            CreateParameters createParams,
            ProgrammingLanguage language,
            string accessTypeName)
        {
            // All argument checks run before anything in createParams is changed, so a rejected
            // call leaves the counter, scope and comment list untouched.
            if (callInfoOpns == null)
            {
                throw new ArgumentNullException("callInfoOpns");
            }

            if (createParams == null)
            {
                throw new ArgumentNullException("createParams");
            }

            // Dependency and its CompileUnit are required for every language, while the Scope and
            // ActPosition checks below apply only to STL.
            if (createParams.Dependency == null)
            {
                throw new ArgumentException("createParams.Dependency == null", "createParams");
            }

            if (createParams.Dependency.CompileUnit == null)
            {
                throw new ArgumentException("createParams.Dependency.CompileUnit == null", "createParams");
            }

            if (language == ProgrammingLanguage.STL && createParams.IsSetScope == false)
            {
                throw new ArgumentException("Scope should be set.");
            }

            // Uid and OperationID must be set for every language, so callers always need to set
            // them before calling Create.
            if (createParams.IsSetUid == false)
            {
                throw new ArgumentException("Uid should be set.");
            }

            if (createParams.IsSetOperationID == false)
            {
                throw new ArgumentException("OperationID should be set.");
            }

            if (language == ProgrammingLanguage.STL && createParams.IsSetActPosition == false)
            {
                throw new ArgumentException("ActPosition should be set.");
            }

            // In STL the BlockNumber and ParameterModifiedTS attributes are accepted only as
            // informative; a non-informative one raises feedback that names the language and the
            // attribute. The flag is checked before the attribute is dereferenced.
            if (language == ProgrammingLanguage.STL &&
                    callInfoOpns.IsBlockNumberIntegerAttributeDefined &&
                    callInfoOpns.BlockNumberIntegerAttribute.Attributes.IsInformative == false)
            {
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_FeedBack_NotinformativeTagOrAttribute",
                    language.ToString(),
                    "BlockNumber",
                    createParams.ParentUid);
            }

            if (language == ProgrammingLanguage.STL &&
                    callInfoOpns.IsParameterModifiedTSDateAttributeDefined &&
                    callInfoOpns.ParameterModifiedTSDateAttribute.Attributes.IsInformative == false)
            {
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_FeedBack_NotinformativeTagOrAttribute",
                    language.ToString(),
                    "DateAttribute",
                    createParams.ParentUid);
            }

            // The scope is captured before any sub-creation so that the value on entry can be
            // passed to CreateInstanceDB and restored at the end.
            OpnsOperandScope actualScope = createParams.Scope;
            // ActPosition is a running token position, and the call itself takes one step. The
            // counter then advances in this order: the call, the comments before the token, one
            // step if an instance exists, and the comments after the token. Example: entering with
            // 4 and an instance but no comments, the counter leaves at 6.
            createParams.ActPosition++;

            // Without an explicit block interface UId, zero is used and also written onto the
            // call's attributes, so the call's UId becomes 0.
            if (createParams.IsSetBlockInterfaceInfoUid == false)
            {
                createParams.BlockInterfaceInfoUid = 0;
                callInfoOpns.Attributes.UId = createParams.BlockInterfaceInfoUid;
            }

            // CreateIdent already stores the callee in createParams; assigning it again here keeps
            // CalleeData equal to the value this method returns.
            createParams.CalleeData = CreateIdent(callInfoOpns, createParams, language, accessTypeName);

            SetComments(callInfoOpns, createParams, language);

            // The instance takes its own token position, counted after the comments before the
            // token and before the comments after it.
            if (callInfoOpns.IsInstanceDefined)
            {
                createParams.ActPosition++;
            }

            // Only a comma is accepted as the separating token, and any other text is rejected
            // with the offending text in the message.
            if (callInfoOpns.IsTokenDefined)
            {
                if (((TokenAttributesOpns)callInfoOpns.Token.Attributes).Text != ",")
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidValue", "Token", ((TokenAttributesOpns)callInfoOpns.Token.Attributes).Text, createParams.ParentUid);
                }

                TokenOpns.Create(callInfoOpns.Token, language, string.Empty);
            }

            // SetCommentAfterToken skips its own createParams checks when no such comments exist,
            // but they were already made above.
            SetCommentAfterToken(callInfoOpns, createParams, language);

            // The instance DB is created last, after all comment positions are assigned, and only
            // for calls that have both an instance and a name.
            CreateInstanceDB(callInfoOpns, createParams, language, actualScope);

            createParams.Scope = actualScope;

            // This is null for a call with neither a name nor an instance, because CreateIdent
            // then leaves the callee data unset.
            return createParams.CalleeData;
        }

        /// <summary>
        /// Creates a CallInfoOpns instance from a BRIVOBEX code.
        /// </summary>
        /// <param name="oNode">BRIVOBEX code.</param>
        /// <param name="uidprovider">Unique id provider.</param>
        /// <returns>CallInfoOpns object corresponding to the input BRIVOBEX code.</returns>
        internal static CallInfoOpns Fill(ISCLOpennessNode oNode, UIdProvider uidprovider)
        {
            // brivobexNode is dereferenced below without a null check, so this overload expects
            // oNode to implement ISCLOpennessCallInfo.
            ISCLOpennessCallInfo brivobexNode = oNode as ISCLOpennessCallInfo;
            // This default object is a placeholder that both branches below replace.
            CallInfoOpns opnsStructuredItems = new CallInfoOpns();
            OpnsOperandScope opnsOperandScope = OpnsOperandScope.Undef;
            string instanceName = string.Empty;

            // When the node after the call is an instance, the call keeps its name in its
            // attributes. The instance name and scope come from that node's operand: the global
            // variable's name, or the first element of a local variable's symbol path.
            if (oNode.Next.NodeType == BRIVOBEXOpennessNodeType.Instance)
            {
                var brivobexNextNode = oNode.Next as ISCLOpennessInstance;
                if (brivobexNextNode.OperandData.GlobalVariable != null)
                {
                    instanceName = brivobexNextNode.OperandData.GlobalVariable.Name;
                    opnsOperandScope = OpnsOperandScope.GlobalVariable;
                }
                else if (brivobexNextNode.OperandData.LocalVariable != null)
                {
                    instanceName = brivobexNextNode.OperandData.LocalVariable.SymbolPath.FirstOrDefault().Name;
                    opnsOperandScope = OpnsOperandScope.LocalVariable;
                }

                opnsStructuredItems = new CallInfoOpns(
                    new CallInfoAttributesOpns(brivobexNode.CallInfoData.Name, brivobexNode.CallInfoData.BlockType.Value, uidprovider.GetUId()),
                    new BRIVOBEXCallInfoLogic(),
                    ProgrammingLanguage.BRIVOBEX);
            }
            else
            {
                // Without a following instance node, the call's own name serves as a global
                // instance name, and the call attributes are built without a name.
                instanceName = brivobexNode.CallInfoData.Name;
                opnsOperandScope = OpnsOperandScope.GlobalVariable;
                opnsStructuredItems = new CallInfoOpns(
                    new CallInfoAttributesOpns(brivobexNode.CallInfoData.BlockType.Value, uidprovider.GetUId()),
                    new BRIVOBEXCallInfoLogic(),
                    ProgrammingLanguage.BRIVOBEX);
            }

            // The block number and parameter-modified timestamp are added for every call ahead of
            // the children, so they are the first entries in StructuredItems.
            opnsStructuredItems.StructuredItems.Add(
                new AttributeTagHandlerOpns<int>(
                    "BlockNumber",
                    brivobexNode.CallInfoData.BlockNumber.Value,
                    true,
                    AttributeTypeOpns.Integer));
            opnsStructuredItems.StructuredItems.Add(
                new AttributeTagHandlerOpns<DateTime>(
                "ParameterModifiedTS",
                brivobexNode.CallInfoData.ParameterModified.Value,
                true,
                AttributeTypeOpns.Date));

            // If the first child is not an instance node, an InstanceOpns is built from
            // instanceName and the scope chosen above; otherwise the child loop adds the instance
            // from that node.
            if (oNode.FirstChild.NodeType != BRIVOBEXOpennessNodeType.Instance)
            {
                opnsStructuredItems.StructuredItems.Add(
                    new InstanceOpns(
                        new ComponentOpns(new ComponentAttributesOpns(instanceName, uidprovider.GetUId()), ProgrammingLanguage.BRIVOBEX),
                        uidprovider.GetUId(),
                        opnsOperandScope,
                        new BRIVOBEXInstanceLogic()));
            }

            // Children are visited in sibling order, so StructuredItems keeps the source order of
            // text, comments and whitespace; node types without a case are dropped.
            ISCLOpennessNode currNode = oNode.FirstChild;
            while (currNode != null)
            {
                switch (currNode.NodeType)
                {
                    case BRIVOBEXOpennessNodeType.Instance:
                        opnsStructuredItems.StructuredItems.Add(BRIVOBEXInstanceLogic.Fill(currNode, uidprovider, opnsOperandScope, instanceName));
                        break;
                    case BRIVOBEXOpennessNodeType.Parameter:
                        var sclparam = currNode as ISCLOpennessParameter;

                        // Both kinds are filled through NamelessParameterOpns.Fill, and they
                        // differ only in the object passed in: a nameless parameter, or a
                        // ParameterOpns named by the node text with BRIVOBEX parameter logic.
                        if (sclparam.Nameless)
                        {
                            opnsStructuredItems.StructuredItems.Add(
                                NamelessParameterOpns.Fill(
                                    currNode,
                                    uidprovider,
                                    new NamelessParameterOpns(
                                        new NamelessParameterAttributesOpns(uidprovider.GetUId()),
                                        new List<IOpnsClass>(),
                                        ProgrammingLanguage.BRIVOBEX)));
                        }
                        else
                        {
                            opnsStructuredItems.StructuredItems.Add(
                                NamelessParameterOpns.Fill(
                                    currNode,
                                    uidprovider,
                                    new ParameterOpns(
                                        new ParameterAttributesOpns(currNode.Text, sclparam.Informative, sclparam.Informative, uidprovider.GetUId()),
                                        new List<IOpnsClass>(),
                                        new BRIVOBEXParameterLogic(),
                                        ProgrammingLanguage.BRIVOBEX)));
                        }

                        break;
                    // Plain and inserted line comments are handled the same way, both through the
                    // V16 BRIVOBEX line comment logic.
                    case BRIVOBEXOpennessNodeType.LineComment:
                    case BRIVOBEXOpennessNodeType.LineCommentInserted:
                        LineCommentOpns linecomment = new LineCommentOpns(
                            currNode,
                            uidprovider,
                            ProgrammingLanguage.BRIVOBEX,
                            new BRIVOBEXLineCommentLogicV16());
                        opnsStructuredItems.StructuredItems.Add(linecomment);
                        break;
                    case BRIVOBEXOpennessNodeType.CommentInserted:
                        CommentOpns comment = new CommentOpns(
                        new CommentTOpns(currNode, uidprovider),
                                ProgrammingLanguage.BRIVOBEX,
                                new BRIVOBEXCommentLogicV16());
                        opnsStructuredItems.StructuredItems.Add(comment);
                        break;
                    // Newlines and blanks keep only their counts from the node, so the source
                    // layout can be reproduced.
                    case BRIVOBEXOpennessNodeType.NewLine:
                        opnsStructuredItems.StructuredItems.Add(new NewLineOpns(new NewLineAttributesOpns(uidprovider.GetUId(), currNode.NumLines)));
                        break;
                    case BRIVOBEXOpennessNodeType.Blank:
                        opnsStructuredItems.StructuredItems.Add(new BlankOpns(new BlankAttributesOpns(uidprovider.GetUId(), currNode.NumBlanks)));
                        break;
                    case BRIVOBEXOpennessNodeType.Token:
                    case BRIVOBEXOpennessNodeType.Operator:
                    case BRIVOBEXOpennessNodeType.Keyword:
                    case BRIVOBEXOpennessNodeType.Delimiter:
                        // Tokens, operators, keywords and delimiters are all stored as plain
                        // tokens of the BRIVOBEX call info.
                        opnsStructuredItems.StructuredItems.Add(TokenOpns.Fill(currNode.Text, NumBlCrIndex.BrivobexCallInfo, uidprovider.GetUId()));
                        break;
                    case BRIVOBEXOpennessNodeType.Constant:
                        // A constant becomes an Access wrapping a Constant whose type comes from
                        // the constant data and whose value is the node text; the access is tagged
                        // with the constant's kind.
                        var brivobexConst = (ISCLOpennessConstant)currNode;

                        opnsStructuredItems.StructuredItems.Add(
                            new AccessOpns(
                                new AttributesOpns(true, uidprovider.GetUId(), brivobexConst.ConstantData.Kind.ToString()),
                                true,
                                new ConstantOpns(
                                    new ConstantAttributesOpns(uidprovider.GetUId()),
                                    new ConstantTypeOpns(
                                        new ConstantTypeAttributesOpns(true, true, uidprovider.GetUId()),
                                        brivobexConst.ConstantData.Type,
                                        ProgrammingLanguage.BRIVOBEX),
                                    new ConstantValueOpns(
                                        new ConstantValueAttributesOpns(false, false, uidprovider.GetUId()),
                                        currNode.Text,
                                        ProgrammingLanguage.BRIVOBEX),
                                    ProgrammingLanguage.BRIVOBEX,
                                    OpnsOperandScope.Undef),
                                ProgrammingLanguage.BRIVOBEX));
                        break;
                }

                currNode = currNode.NextSib;
            }

            // An instance that contains an address clears the call name. Only the first
            // InstanceOpns is examined, and both searches match on exact type, so derived types
            // are not found.
            IOpnsClass instance = opnsStructuredItems.StructuredItems.FirstOrDefault(x => x.GetType() == typeof(InstanceOpns));
            if (instance != null)
            {
                IOpnsClass address = ((InstanceOpns)instance).StructuredItems.FirstOrDefault(x => x.GetType() == typeof(AddressOpns));
                if (address != null)
                {
                    (((CallInfoAttributesOpns)opnsStructuredItems.Attributes)).Name = string.Empty;
                }
            }

            return opnsStructuredItems;
        }

        /// <summary>
        /// Builds a CallInfoOpns from STL call data. currentTokenNumber is shared with the caller
        /// and advanced in token order: the local instance if any, one step for the call, and for
        /// an instance DB the comments before the separator, one step for it, the comments after
        /// it, and the DB instance. commentItems is consulted with the running number.
        /// </summary>
        internal static CallInfoOpns Fill(
            CreateDependency dependency,
            ISTLCallInfoDataEOM callInfo,
            IOperandDataEOM db,
            ref int currentTokenNumber,
            IDictionary<int, ICommentItemEOM> commentItems)
        {
            if (callInfo == null)
            {
                throw new ArgumentNullException("callInfo");
            }

            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }

            if (dependency.FactoryForIdentData == null)
            {
                throw new ArgumentException("null == dependency.FactoryForIdentData", "dependency");
            }

            CallInfoOpns result = new CallInfoOpns();
            // The attributes are filled first, because everything after them only adds optional
            // parts.
            result.Attributes = CallInfoAttributesOpns.Fill(callInfo);

            // The block number and timestamp are optional in the call data; when present they are
            // stored with their flag set, so Create and Equals take them into account.
            if (callInfo.IdentData.Call?.BlockNumber != null)
            {
                result.BlockNumberIntegerAttribute = AttributeTagHandlerOpns<ushort>.Fill(
                    AttributeTypeOpns.Integer,
                    "BlockNumber",
                    (ushort)callInfo.IdentData.Call.BlockNumber.Value,
                    true);
                result.IsBlockNumberIntegerAttributeDefined = true;
            }

            if (callInfo.IdentData.Call?.ParameterModified != null)
            {
                result.ParameterModifiedTSDateAttribute = AttributeTagHandlerOpns<DateTime>.Fill(
                    AttributeTypeOpns.Date,
                    "ParameterModifiedTS",
                    callInfo.IdentData.Call.ParameterModified.Value,
                    true);
                result.IsParameterModifiedTSDateAttributeDefined = true;
            }

            // A callee held in a local variable becomes the instance first and receives the call's
            // UId.
            if (callInfo.CalleeData.LocalVariable != null)
            {
                result.Instance = InstanceOpns.Fill(dependency, callInfo.CalleeData, ref currentTokenNumber, commentItems, callInfo.UId);
                result.IsInstanceDefined = true;
            }

            // This step passes over the call's own token.
            currentTokenNumber++;

            // The comma is not read from the source: one is made only when comments surround the
            // separator. Example: comments after the separator but none before it still create the
            // comma at the second check, so IsTokenDefined is true whenever either comment list is
            // set.
            if (callInfo.InstanceDBData != null)
            {
                IList<CommentGOpns> commentAfter = CommentGOpns.Fill(commentItems, ref currentTokenNumber, false);
                if (commentAfter != null && commentAfter.Count > 0)
                {
                    result.CommentListBeforeToken = commentAfter;
                    result.IsCommentListBeforeTokenDefined = true;
                    result.Token = TokenOpns.Fill(",", NumBlCrIndex.StlCallInfo, 0);
                    result.IsTokenDefined = true;
                }

                // The separator uses one token number whether or not a comma object was made.
                currentTokenNumber++;

                commentAfter = CommentGOpns.Fill(commentItems, ref currentTokenNumber, false);
                if (commentAfter != null && commentAfter.Count > 0)
                {
                    if (result.IsTokenDefined == false)
                    {
                        result.Token = TokenOpns.Fill(",", NumBlCrIndex.StlCallInfo, 0);
                        result.IsTokenDefined = true;
                    }

                    result.CommentListAfterToken = commentAfter;
                    result.IsCommentListAfterTokenDefined = true;
                }
            }

            // When the instance DB is the same operand as db, the DB instance replaces any local
            // instance set above and gets UId 0.
            if (callInfo.InstanceDBData != null && db != null && callInfo.InstanceDBData == db.OperandData)
            {
                result.Instance = InstanceOpns.Fill(dependency, callInfo.InstanceDBData, ref currentTokenNumber, commentItems, 0);
                result.IsInstanceDefined = true;
            }

            FillParameters(dependency, callInfo, result);

            return result;
        }

        /// <summary>
        /// Builds a CallInfoOpns from callee ident data, with an optional data block as its
        /// instance. No comments or tokens are produced, and the instance is filled with a fresh
        /// token counter starting at 0 and no comment map.
        /// </summary>
        internal static CallInfoOpns Fill(CreateDependency dependency, IIdentDataEOM dataBlock, int dataBlockUid, IIdentDataEOM callInfoData)
        {
            if (callInfoData == null)
            {
                throw new ArgumentNullException("callInfoData");
            }

            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }

            CallInfoOpns result = new CallInfoOpns();
            result.Attributes = CallInfoAttributesOpns.Fill(callInfoData);

            if (callInfoData.Call?.BlockNumber != null)
            {
                result.BlockNumberIntegerAttribute = AttributeTagHandlerOpns<ushort>.Fill(
                    AttributeTypeOpns.Integer,
                    "BlockNumber",
                    (ushort)callInfoData.Call.BlockNumber.Value,
                    true);
                result.IsBlockNumberIntegerAttributeDefined = true;
            }

            if (callInfoData.Call?.ParameterModified != null)
            {
                result.ParameterModifiedTSDateAttribute = AttributeTagHandlerOpns<DateTime>.Fill(
                    AttributeTypeOpns.Date,
                    "ParameterModifiedTS",
                    callInfoData.Call.ParameterModified.Value,
                    true);
                result.IsParameterModifiedTSDateAttributeDefined = true;
            }

            if (dataBlock != null)
            {
                int currentTokenNumber = 0;

                result.Instance = InstanceOpns.Fill(dependency, dataBlock, ref currentTokenNumber, null, dataBlockUid);
                result.IsInstanceDefined = true;
            }

            FillParameters(callInfoData, result);

            return result;
        }

        /// <summary>
        /// Asks the ident factory for call data built from the block type, the name and the
        /// optional block number. A non-null blockName replaces the attribute name. Parameters are
        /// appended only when call data came back and a parameter list is defined, and each
        /// parameter must carry Type and Section or a user error is raised.
        /// </summary>
        internal static IIdentDataEOM CreateIdentDataForCall(CallInfoOpns callInfoOpns, CreateParameters createParams, string blockName = null)
        {
            if (callInfoOpns == null)
            {
                throw new ArgumentNullException("callInfoOpns");
            }

            if (createParams == null)
            {
                throw new ArgumentNullException("createParams");
            }

            if (createParams.Dependency == null)
            {
                throw new ArgumentException("createParams.Dependency == null", "createParams");
            }

            if (createParams.Dependency.FactoryForIdentData == null)
            {
                throw new ArgumentException("createParams.Dependency.FactoryForIdentData == null", "createParams");
            }

            IFactoryForIdentDataEOM factoryForIdentData = createParams.Dependency.FactoryForIdentData;
            BlockClass blockClass = ((CallInfoAttributesOpns)callInfoOpns.Attributes).BlockType;
            string theBlockName = blockName ?? ((CallInfoAttributesOpns)callInfoOpns.Attributes).Name;
            // The block number is passed only when its flag is set; otherwise null lets the
            // factory work from the name alone.
            int? blockNumber = callInfoOpns.IsBlockNumberIntegerAttributeDefined ? (int?)callInfoOpns.BlockNumberIntegerAttribute.Value : null;

            IIdentDataEOM result;
            // Success is judged from result itself: a null result skips the parameter loop and is
            // returned to the caller as it is.
            factoryForIdentData.TryCreateCallDataForImport(blockClass, theBlockName, blockNumber, out result);

            if (result?.Call != null && callInfoOpns.IsParameterListDefined)
            {
                foreach (ParameterOpns parameterOpns in callInfoOpns.ParameterList)
                {
                    ParameterAttributesOpns attributes = (ParameterAttributesOpns)parameterOpns.Attributes;

                    if (!attributes.IsTypeDefined)
                    {
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", "Type", "CallInfo", createParams.ParentUid);
                    }

                    if (!attributes.IsSectionDefined)
                    {
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", "Section", "CallInfo", createParams.ParentUid);
                    }

                    result.Call.AppendCallParameterData(attributes.Name, attributes.Section.Value, attributes.Type, null);
                }
            }

            return result;
        }

        /// <summary>
        /// An instance DB is created only for a named call with an instance; for an unnamed call
        /// the instance serves as the callee in CreateIdent instead. The scope is reset to its
        /// value from the start of Create, so the DB is created in the caller's scope.
        /// </summary>
        internal static void CreateInstanceDB(CallInfoOpns callInfoOpns, CreateParameters createParams, ProgrammingLanguage language, OpnsOperandScope originalScope)
        {
            if (callInfoOpns.IsInstanceDefined && ((CallInfoAttributesOpns)callInfoOpns.Attributes).IsNameDefined)
            {
                createParams.Scope = originalScope;

                InstructionCallInfoImporter.CreateDBForCallInfo(callInfoOpns.Instance, createParams, language);
            }
        }

        /// <summary>
        /// Comments after the token are rejected in KOP/FUP. They are numbered from the current
        /// ActPosition, the advanced position is written back, and they are appended to the shared
        /// CommentList, which is created on first use.
        /// </summary>
        private static void SetCommentAfterToken(CallInfoOpns callInfoOpns, CreateParameters createParams, ProgrammingLanguage language)
        {
            if (callInfoOpns.IsCommentListAfterTokenDefined)
            {
                if (createParams == null)
                {
                    throw new ArgumentNullException("createParams");
                }

                if (createParams.Dependency == null)
                {
                    throw new ArgumentException("createParams.Dependency == null", "createParams");
                }

                if (OpnsStaticHelper2.IsKopFup(language))
                {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedNode", "Comment", "CallInfo", language.ToString(), createParams.ParentUid);
                }

                // A local copy is needed because a property cannot be passed by ref; writing it
                // back below keeps later positions after these comments.
                int pos = createParams.ActPosition;

                IList<ICommentItemEOM> commentAfter = CommentGOpns.Create(callInfoOpns.CommentListAfterToken, createParams.Dependency, ref pos, language, createParams.ParentUid);

                createParams.ActPosition = pos;

                if (createParams.CommentList == null)
                {
                    createParams.CommentList = new List<ICommentItemEOM>();
                }

                createParams.CommentList.AddRange(commentAfter);
            }
        }

        /// <summary>
        /// Comments before the token get the same handling as those after it, but createParams is
        /// validated even when there are no comments.
        /// </summary>
        internal static void SetComments(CallInfoOpns callInfoOpns, CreateParameters createParams, ProgrammingLanguage language)
        {
            if (createParams == null)
            {
                throw new ArgumentNullException("createParams");
            }

            if (createParams.Dependency == null)
            {
                throw new ArgumentException("createParams.Dependency == null", "createParams");
            }

            if (callInfoOpns.IsCommentListBeforeTokenDefined)
            {
                if (OpnsStaticHelper2.IsKopFup(language))
                {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedNode", "Comment", "CallInfo", language.ToString(), createParams.ParentUid);
                }

                int pos = createParams.ActPosition;

                IList<ICommentItemEOM> commentBefore = CommentGOpns.Create(callInfoOpns.CommentListBeforeToken, createParams.Dependency, ref pos, language, createParams.ParentUid);

                createParams.ActPosition = pos;

                if (createParams.CommentList == null)
                {
                    createParams.CommentList = new List<ICommentItemEOM>();
                }

                createParams.CommentList.AddRange(commentBefore);
            }
        }

        /// <summary>
        /// For a named call the callee is the call's own ident data, also stored in
        /// createParams.IdentData. For an unnamed call an instance, if present, supplies the
        /// callee, and ident data for the call is still created and stored only in
        /// createParams.IdentData.
        /// </summary>
        private static IIdentDataEOM CreateIdent(CallInfoOpns callInfoOpns, CreateParameters createParams, ProgrammingLanguage language, string accessTypeName)
        {
            if (createParams == null)
            {
                throw new ArgumentNullException("createParams");
            }

            if (createParams.Dependency == null)
            {
                throw new ArgumentException("createParams.Dependency == null", "createParams");
            }

            if (createParams.Dependency.CompileUnit == null)
            {
                throw new ArgumentException("createParams.Dependency.CompileUnit == null", "createParams");
            }

            if (createParams.Dependency.IdentManager == null)
            {
                throw new ArgumentException("createParams.Dependency.IdentManager == null", "createParams");
            }

            IIdentDataEOM calleeData = null;

            if (((CallInfoAttributesOpns)callInfoOpns.Attributes).IsNameDefined)
            {
                calleeData = createParams.IdentData = CreateIdentDataForCall(callInfoOpns, createParams, null);
            }
            else
            {
                if (callInfoOpns.IsInstanceDefined)
                {
                    calleeData = InstanceOpns.Create(callInfoOpns.Instance, createParams, language);
                }

                if (((CallInfoAttributesOpns)callInfoOpns.Attributes).IsNameDefined)
                {
                    calleeData = createParams.IdentData = CreateIdentDataForCall(callInfoOpns, createParams, null);
                }
                else
                {
                    // Here accessTypeName stands in for the block name; a null accessTypeName
                    // falls back to the attribute name inside CreateIdentDataForCall.
                    createParams.IdentData = CreateIdentDataForCall(callInfoOpns, createParams, accessTypeName);
                }
            }

            createParams.CalleeData = calleeData;

            return calleeData;
        }

        private static void FillParameters(CreateDependency dependency, ISTLCallInfoDataEOM callInfo, CallInfoOpns callInfoOpns)
        {
            // The list and its flag are created on the first parameter only, so a call without
            // actual parameters keeps IsParameterListDefined false.
            if (callInfo != null && callInfo.ActualParameters != null)
            {
                foreach (IParameterDataEOM actualParameter in callInfo.ActualParameters)
                {
                    if (!callInfoOpns.IsParameterListDefined)
                    {
                        callInfoOpns.ParameterList = new List<ParameterOpns>();
                        callInfoOpns.IsParameterListDefined = true;
                    }

                    ParameterOpns parameterOpns = ParameterOpns.Fill(dependency, callInfo, actualParameter);
                    callInfoOpns.ParameterList.Add(parameterOpns);
                }
            }
        }

        private static void FillParameters(IIdentDataEOM callInfoData, CallInfoOpns callInfoOpns)
        {
            // The comparison with true makes a null ident data or a null Call count as having no
            // parameters.
            if (callInfoData?.Call?.CallParameterData.Any() == true)
            {
                if (!callInfoOpns.IsParameterListDefined)
                {
                    callInfoOpns.ParameterList = new List<ParameterOpns>();
                    callInfoOpns.IsParameterListDefined = true;
                }

                foreach (ICallParameterDataEOM callParameterData in callInfoData.Call.CallParameterData)
                {
                    ParameterOpns parameterOpns = ParameterOpns.Fill(callParameterData);
                    callInfoOpns.ParameterList.Add(parameterOpns);
                }
            }
        }

        /// <summary>
        /// Handles one child element of an instruction or a call and returns false for an element
        /// name it does not know, so the caller can report it.
        /// </summary>
        internal static bool ImportCallInfoContent(IInstructionCallInfo instructionOrCallInfo, XmlReader xmlReader, string parentUId, int accessCount, ProgrammingLanguage language)
        {
            bool succeeded = true;

            switch (xmlReader.Name)
            {
                case "Comment":
                case "LineComment":
                    // A comment goes before the token until a Token element has been read, and
                    // after it from then on. Example: Comment, Token, Comment puts one comment in
                    // each list.
                    if (!instructionOrCallInfo.IsTokenDefined)
                    {
                        if (!instructionOrCallInfo.IsCommentListBeforeTokenDefined)
                        {
                            instructionOrCallInfo.CommentListBeforeToken = new List<CommentGOpns>();
                            instructionOrCallInfo.IsCommentListBeforeTokenDefined = true;
                        }

                        instructionOrCallInfo.CommentListBeforeToken.Add(CommentGOpns.Import(xmlReader, parentUId, language));
                    }
                    else
                    {
                        if (!instructionOrCallInfo.IsCommentListAfterTokenDefined)
                        {
                            instructionOrCallInfo.CommentListAfterToken = new List<CommentGOpns>();
                            instructionOrCallInfo.IsCommentListAfterTokenDefined = true;
                        }

                        instructionOrCallInfo.CommentListAfterToken.Add(CommentGOpns.Import(xmlReader, parentUId, language));
                    }

                    break;
                case "Token":
                    // A subtree reader keeps the token parser inside the element; Skip then moves
                    // the outer reader past it.
                    XmlReader currentReader = xmlReader.ReadSubtree();
                    currentReader.MoveToContent();
                    instructionOrCallInfo.Token = new TokenOpns(currentReader, ProgrammingLanguage.ANY, parentUId, accessCount);
                    xmlReader.Skip();

                    instructionOrCallInfo.IsTokenDefined = true;
                    break;
                case "Instance":
                    ICalculateInterface _instanceStrategy = new InstanceLogicV15();
                    // Files with schema version V1 get the V14SP1 instance logic, and all others
                    // get V15.
                    if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
                    {
                        _instanceStrategy = new InstanceLogicV14SP1();
                    }

                    instructionOrCallInfo.Instance = new InstanceOpns(
                        _instanceStrategy,
                        xmlReader,
                        parentUId,
                        accessCount,
                        language);
                    instructionOrCallInfo.IsInstanceDefined = true;
                    break;
                case "Parameter":
                    // BRIVOBEX uses its own parameter logic and KOP/FUP end with
                    // KopFupParameterLogicV15SP1. Other languages use the V14SP1 logic for V1
                    // schemas and V15 otherwise.
                    ICalculateInterface _strategy = new OtherLanguageParameterLogicV15();
                    if (language == ProgrammingLanguage.BRIVOBEX)
                    {
                        _strategy = new BRIVOBEXParameterLogic();
                    }
                    else
                    {
                        if (OpnsStaticHelper2.IsKopFup(language))
                        {
                            if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
                            {
                                _strategy = new OtherLanguageParameterLogicV14SP1();
                            }

                            _strategy = new KopFupParameterLogicV15SP1();
                        }
                        else if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
                        {
                            _strategy = new OtherLanguageParameterLogicV14SP1();
                        }
                    }

                    if (instructionOrCallInfo.IsParameterListDefined == false)
                    {
                        instructionOrCallInfo.ParameterList = new List<ParameterOpns>();
                        instructionOrCallInfo.IsParameterListDefined = true;
                    }

                    instructionOrCallInfo.ParameterList.Add(new ParameterOpns(_strategy, xmlReader, language, parentUId, accessCount));
                    break;
                case "NamelessParameter":
                    NamelessParameterOpns namelessParameter = new NamelessParameterOpns(
                        xmlReader,
                        language,
                        parentUId,
                        null);

                    break;
                default:
                    succeeded = false;
                    break;
            }

            return succeeded;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // The call name comes first, then the instance's text, then the base representation.
            return ((CallInfoAttributesOpns)this.Attributes).IsNameDefined ? ((CallInfoAttributesOpns)this.Attributes).Name : this.IsInstanceDefined ? this.Instance.ToString() : base.ToString();
        }

        /// <summary>
        /// Checks if 2 object are equal.
        /// </summary>
        /// <param name="other">Second object.</param>
        /// <returns>True if objects are equal, false otherwise.</returns>
        public override bool Equals(object other)
        {
            // Plain Equals compares as if the object had not been imported.
            return this.Equals(other, false);
        }

        /// <summary>
        /// Compares the current object with the one received as parameter.
        /// </summary>
        /// <param name="obj">Object to compare with.</param>
        /// <param name="isImport">Flag specifying if the object has been imported or not.</param>
        /// <returns>True if objects are equal, false otherwise.</returns>
        public override bool Equals(object obj, bool isImport)
        {
            // An object of another type, like a null argument, returns false.
            CallInfoOpns n = obj as CallInfoOpns;

            // An object of another type and a null argument both give false here.
            if (n == null)
            {
                return false;
            }

            bool objectsAreEqual = true;

            objectsAreEqual &= base.Equals(obj, isImport);

            // Each Is...Defined flag must match. A member is compared only when this side holds
            // it, and a null here against a non-null there fails. Comment lists, Language and the
            // strategy are not compared.
            objectsAreEqual &= this.IsBlockNumberIntegerAttributeDefined == n.IsBlockNumberIntegerAttributeDefined;
            if ((this.BlockNumberIntegerAttribute == null) && (n.BlockNumberIntegerAttribute != null))
            {
                objectsAreEqual = false;
            }

            if (this.BlockNumberIntegerAttribute != null)
            {
                objectsAreEqual &= this.BlockNumberIntegerAttribute.Equals(n.BlockNumberIntegerAttribute, isImport);
            }

            objectsAreEqual &= this.IsInstanceDefined == n.IsInstanceDefined;
            if ((this.Instance == null) && (n.Instance != null))
            {
                objectsAreEqual = false;
            }

            if (this.Instance != null)
            {
                objectsAreEqual &= this.Instance.Equals(n.Instance, isImport);
            }

            objectsAreEqual &= this.IsParameterListDefined == n.IsParameterListDefined;
            if ((this.ParameterList == null) && (n.ParameterList != null))
            {
                objectsAreEqual = false;
            }

            // Both lists are cast to List, so each side must be a List<ParameterOpns> or null.
            objectsAreEqual &= OpnsStaticHelper2.AreObjectsEquals((List<ParameterOpns>)this.ParameterList, (List<ParameterOpns>)n.ParameterList);

            objectsAreEqual &= this.IsParameterModifiedTSDateAttributeDefined == n.IsParameterModifiedTSDateAttributeDefined;
            if ((this.ParameterModifiedTSDateAttribute == null) && (n.ParameterModifiedTSDateAttribute != null))
            {
                objectsAreEqual = false;
            }

            if (this.ParameterModifiedTSDateAttribute != null)
            {
                objectsAreEqual &= this.ParameterModifiedTSDateAttribute.Equals(n.ParameterModifiedTSDateAttribute, isImport);
            }

            objectsAreEqual &= this.IsTokenDefined == n.IsTokenDefined;
            if ((this.Token == null) && (n.Token != null))
            {
                objectsAreEqual = false;
            }

            if (this.Token != null)
            {
                objectsAreEqual &= this.Token.Equals(n.Token, isImport);
            }

            return objectsAreEqual;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Only base state feeds the hash; since Equals also requires base equality, equal
            // objects get equal hashes as long as the base pair is consistent.
            return base.GetHashCode();
        }

        /// <summary>
        /// Performs a deep copy of this object.
        /// </summary>
        /// <returns>A copy of this object.</returns>
        public override object Clone()
        {
            // The copy constructor clones the block number attribute, the instance, the attributes
            // and the structured items and shares the strategy. The other members keep the
            // defaults set by Clear.
            return new CallInfoOpns(this);
        }
    }
}
