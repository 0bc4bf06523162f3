/*
 * Reads, writes and converts the Indirect element of an Openness compile unit, which is an
 * indirect operand addressed through a register or through a nested Access. Import parses the
 * element's attributes, its Token children with the comments that follow each one, and an optional
 * Access child. Create validates the imported data and produces the ident data for the block
 * model, advancing the shared createParams.ActPosition counter and setting width, range and access
 * kind on createParams. Fill rebuilds the Openness object from an existing STL statement,
 * numbering tokens from statement.CurrentTokenNumber and writing the advanced counter back, while
 * Export writes it out again for KOP only.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Holds one Indirect element; each Is...Defined flag tells whether the matching property was
    /// present, so consumers check the flag before the property.
    /// </summary>
    public class IndirectOpns
    {
        #region Properties

        public IndirectAttributesOpns Attributes { get; set; }

        /// <summary>
        /// One entry per Token element, each paired with the comment-like elements that follow it
        /// in the XML.
        /// </summary>
        public IList<TokenAndCommentsOpns> TokenAndCommentsList { get; set; }

        public bool IsTokenAndCommentsListDefined { get; set; }

        public AccessOpns Access { get; set; }

        public bool IsAccessDefined { get; set; }

        #endregion

        /// <summary>
        /// The reader must be positioned on the Indirect start element; on return it is positioned
        /// after the last Token or Access child that was consumed.
        /// </summary>
        public static IndirectOpns Import(XmlReader xmlReader, string parentUId, int accessCount, ProgrammingLanguage language)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            var indirectOpns = new IndirectOpns();

            indirectOpns.Attributes = IndirectAttributesOpns.Import(xmlReader, parentUId);
            // Moves from the Indirect element onto its first child, which the loops below test by
            // name.
            xmlReader.Read();
            while (xmlReader.Name == "Token")
            {
                var tokenAndCommentsOpns = new TokenAndCommentsOpns();
                var tokenReader = xmlReader.ReadSubtree();
                tokenReader.MoveToContent();
                // Tokens are always parsed as AWL, whatever language was passed in.
                tokenAndCommentsOpns.Token = new TokenOpns(tokenReader, ProgrammingLanguage.AWL, parentUId, accessCount);
                // Skip moves the outer reader past the whole Token element, which the subtree
                // reader has only partly consumed.
                xmlReader.Skip();
                IList<CommentGOpns> commentGList = new List<CommentGOpns>();
                // Gathers every LineComment, Comment, NewLine or Blank element directly after the
                // token, so the comments stay bound to the token they follow.
                while (xmlReader.Name == "LineComment" || xmlReader.Name == "Comment" || xmlReader.Name == "NewLine" || xmlReader.Name == "Blank")
                {
                    var commentG = CommentGOpns.Import(xmlReader, parentUId,language);
                    commentGList.Add(commentG);
                    xmlReader.Skip();
                    xmlReader.Read();
                }

                if (commentGList != null && commentGList.Count > 0)
                {
                    tokenAndCommentsOpns.CommentGList = commentGList;
                    tokenAndCommentsOpns.IsCommentGListDefined = true;
                }

                // The token list is created on the first Token only, so an Indirect without tokens
                // keeps TokenAndCommentsList null and the flag false.
                if (!indirectOpns.IsTokenAndCommentsListDefined)
                {
                    indirectOpns.TokenAndCommentsList = new List<TokenAndCommentsOpns>();
                    indirectOpns.IsTokenAndCommentsListDefined = true;
                }
                indirectOpns.TokenAndCommentsList.Add(tokenAndCommentsOpns);
            }

            if (xmlReader.Name == "Access")
            {
                var accessReader = xmlReader.ReadSubtree();
                accessReader.MoveToContent();
                // Schema version V1 documents need the V14SP1 access calculation; all others use
                // the V15 one.
                ICalculateInterface accessCalculator = new OtherLanguageAccessLogicV15();
                if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
                {
                    accessCalculator = new OtherLanguageAccessLogicV14SP1();
                }
             
                indirectOpns.Access = new AccessOpns(accessCalculator, accessReader, language, parentUId, accessCount);
                
                // Skip moves the outer reader past the Access element after its subtree has been
                // parsed.
                xmlReader.Skip();
                if (indirectOpns.Access != null)
                {
                    indirectOpns.IsAccessDefined = true;
                }
            }

            return indirectOpns;
        }

        /// <summary>
        /// Writes nothing at all unless language is KOP, so a call with the default AWL returns
        /// without output.
        /// </summary>
        public static void Export(
            XmlWriter xmlWriter, CompileUnitExportFlags flags, IndirectOpns indirect, ProgrammingLanguage language = ProgrammingLanguage.AWL)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (indirect == null)
            {
                throw new ArgumentNullException("indirect");
            }
            if (language != ProgrammingLanguage.KOP)
            {
                return;
            }
            xmlWriter.WriteStartElement("Indirect");
            IndirectAttributesOpns.Export(xmlWriter, indirect.Attributes);
            if (indirect.IsTokenAndCommentsListDefined)
            {
                foreach (var tokenAndCommentsOpns in indirect.TokenAndCommentsList)
                {
                    TokenOpns.Export(xmlWriter, flags, tokenAndCommentsOpns.Token);
                    if (tokenAndCommentsOpns.IsCommentGListDefined)
                    {
                        CommentGOpns.Export(xmlWriter, flags, tokenAndCommentsOpns.CommentGList);
                    }
                }
            }

            if (indirect.IsAccessDefined)
            {
                // Access takes the caller's language before export so its output matches the
                // surrounding element.
                indirect.Access.Language = language;
                indirect.Access.Export(xmlWriter, flags);
            }

            xmlWriter.WriteEndElement();
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This is a customer product method.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This is a customer product method.")]
        internal static Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM Create(
            IndirectOpns indirect, CreateParameters createParams, ProgrammingLanguage language = ProgrammingLanguage.AWL, string parentUId = "")
        {
            if (indirect == null)
            {
                throw new ArgumentNullException("indirect");
            }
            if (createParams == null)
            {
                throw new ArgumentNullException("createParams");
            }
            if (createParams.Dependency == null)
            {
                throw new ArgumentException("createParams.Dependency == null", "createParams");
            }
            if (!createParams.IsSetOperationID)
            {
                throw new ArgumentException("OperationID should be set.");
            }
            // Only KOP relies on a caller-set ActPosition; for other languages it is advanced from
            // whatever value it holds.
            if (language == ProgrammingLanguage.KOP && !createParams.IsSetActPosition)
            {
                throw new ArgumentException("ActPosition should be set.");
            }
            var attribute = indirect.Attributes;
            // Exactly one of a register or an Access must be given: neither raises
            // MissingIndirectRegisterOrAccess, and both raise IndirectRegisterAndAccess.
            if (!attribute.IsRegisterDefined && !indirect.IsAccessDefined)
            {
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_FeedBack_MissingIndirectRegisterOrAccess",
                    createParams.ParentUid);
            }
            if (attribute.IsRegisterDefined && indirect.IsAccessDefined)
            {
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_FeedBack_IndirectRegisterAndAccess",
                    createParams.ParentUid);
            }
            Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM identParameter;
            // When tokens are present, each one takes one position and its comments take the
            // positions CommentGOpns.Create reports through curActPos. Without tokens a fixed
            // count is used: 2 for an Access, 4 for a bit-width operand with undefined area and 5
            // otherwise. Together with the final increment, a register-based bit operand with
            // undefined area and no tokens advances ActPosition by 5.
            if (indirect.IsTokenAndCommentsListDefined)
            {
                foreach (var tokenAndCommentsItem in indirect.TokenAndCommentsList)
                {
                    ++createParams.ActPosition;
                    if (tokenAndCommentsItem.IsCommentGListDefined)
                    {
                        var curActPos = createParams.ActPosition;
                        // curActPos is a local copy because a property cannot be passed by ref; it
                        // is written back straight after the call.
                        var commentItemList = CommentGOpns.Create(tokenAndCommentsItem.CommentGList, createParams.Dependency, ref curActPos, language, parentUId);
                        

                        createParams.ActPosition = curActPos;
                        // CommentList is created on first use and collects the comments of every
                        // token across calls.
                        if (createParams.CommentList == null)
                        {
                            createParams.CommentList = new List<ICommentItemEOM>();
                        }
                        createParams.CommentList.AddRange(commentItemList);
                    }
                    if (tokenAndCommentsItem.Token != null)
                    {
                        TokenOpns.Create(tokenAndCommentsItem.Token, language, createParams.ParentUid);
                    }
                }
            }
            else if (indirect.IsAccessDefined)
            {
                createParams.ActPosition += 2;
            }
            else if (attribute.Width == WidthOpns.Bit && attribute.Area == AreaOpns.Undef)
            {
                createParams.ActPosition += 4;
            }
            else
            {
                createParams.ActPosition += 5;
            }

            identParameter = null;
            if (indirect.IsAccessDefined)
            {
                if (language == ProgrammingLanguage.KOP)
                {
                    // In KOP the nested Access may only address an operand; labels, constants,
                    // calls, instructions, nested indirects, status words and expressions are
                    // rejected.
                    if (indirect.Access.IsLabelDefined ||
                         indirect.Access.IsConstantDefined ||
                         indirect.Access.IsCallInfoDefined ||
                         indirect.Access.IsInstructionDefined ||
                         indirect.Access.IsIndirectDefined ||
                         indirect.Access.IsStatuswordDefined || 
                         indirect.Access.IsExpressionDefined)
                    {
                        throw new UserException(
                            "FeedbackOpenness",
                            "Openness_FeedBack_NotSupportedAccess",
                            "Access" + "/" + "Indirect",
                            createParams.ParentUid);
                    }
                    // An address inside the Access must carry a Type attribute in KOP.
                    if (indirect.Access.IsAddressDefined && !((AddressAttributesOpns)indirect.Access.Address.Attributes).IsTypeDefined)
                    {
                        throw new UserException(
                            "FeedbackOpenness", "Opns_Fbk_MissingAddressType", createParams.ParentUid);
                    }
                }
                identParameter = AccessOpns.Create(indirect.Access, createParams, language);
            }
            else
            {
                // Without an Access the operand is a pointer constant built from the attribute bit
                // offset.
                identParameter = CreatePointerConstant(indirect, createParams);
            }

            createParams.Width = attribute.Width;
            createParams.Range = AreaOpnsMapper.AreaOpnsToOperandRange(attribute.Area);
            // AwlAccess is reset first so a value left by an earlier operand on the same
            // createParams cannot carry over.
            createParams.AwlAccess = STLAccessEOM.undef;
            // An undefined area falls back to memory word range, replacing the mapped value.
            if (attribute.Area == AreaOpns.Undef)
            {
                createParams.Range = OperandRange.MW;
            }
            SetAwlAccess(indirect, createParams);
            // This final step is included in every advance listed above.
            ++createParams.ActPosition;

            return identParameter;
        }
        
        /// <summary>
        /// AR1 and AR2 match without regard to case; any other register name leaves AwlAccess
        /// undefined. An Access gives memory-indirect access, and a register wins if both were set.
        /// </summary>
        private static void SetAwlAccess(IndirectOpns indirect, CreateParameters createParams)
        {
            var attribute = indirect.Attributes;
            if (attribute.IsRegisterDefined)
            {
                if (string.Equals("AR1", attribute.Register, StringComparison.InvariantCultureIgnoreCase))
                {
                    createParams.AwlAccess = STLAccessEOM.RegisterIndirect_RI_1;
                }
                else if (string.Equals("AR2", attribute.Register, StringComparison.InvariantCultureIgnoreCase))
                {
                    createParams.AwlAccess = STLAccessEOM.RegisterIndirect_RI_2;
                }
            }
            else if (indirect.IsAccessDefined)
            {
                createParams.AwlAccess = STLAccessEOM.MemoryIndirect;
            }
        }

        /// <summary>
        /// The ident factory must be available because the constant is created through it.
        /// </summary>
        private static Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM CreatePointerConstant(IndirectOpns indirect, CreateParameters createParams)
        {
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

            Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM parameter;

            // A bit offset is split into byte and bit for the P# literal: 19 gives 19 / 8 = 2 and
            // 19 % 8 = 3, so "P#2.3", stored as a DWord constant whose value is the raw offset 19.
            var curAddress = indirect.Attributes.BitOffset;
            if (!
                createParams.Dependency.FactoryForIdentData.TryCreateConstantDataForImport(
                    null,
                    string.Format("P#{0}.{1}", curAddress / 8, curAddress % 8),
                    TypeClass.DWord.ToString(),
                    curAddress,
                    out parameter))
            {
                // A failed constant creation stops the import with NothingIsImported.
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_FeedBack_NothingIsImported",
                    string.Empty,
                    createParams.ParentUid);
            }

            return parameter;
        }

        #region Fill


        [SuppressMessage(
            "Microsoft.Maintainability", 
            "CA1502:AvoidExcessiveComplexity", 
            Justification = "This is a customer product method.")]
        internal static IndirectOpns Fill(CreateDependency dependency, IStatementDataEOM statement)
        {
            if (statement == null)
            {
                throw new ArgumentNullException("statement");
            }

            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }
            if (dependency.FactoryForIdentData == null)
            {
                throw new ArgumentException("null == dependency.FactoryForIdentData", "dependency");
            }

            var indrectOpns = new IndirectOpns();
            string access = null;
            // Only the two register-indirect kinds name a register; any other access kind leaves
            // access null and the register tokens are left out.
            switch (statement.Access)
            {
                case STLAccessEOM.RegisterIndirect_RI_1:
                    access = "AR1";
                    break;
                case STLAccessEOM.RegisterIndirect_RI_2:
                    access = "AR2";
                    break;
                default:
                    break;
            }
            
            indrectOpns.Attributes = IndirectAttributesOpns.Fill(dependency, statement.FirstOperand, statement.Width, statement.Range, access);

            // Tokens are produced only when the statement has comments to attach to them; without
            // comments the token list stays undefined and only the Access and the final increment
            // touch the counter.
            var commentDict = LineCommentOpns.GetCommentDict(statement.CommentArray);
            
            var numberTokens = statement.CurrentTokenNumber;

            // Tokens are numbered in source order, left operand token, "[", register and "," when
            // register-indirect, then a constant operand. Starting from 10 with none of the
            // CommentGOpns.Fill calls moving the counter, a register AR1 statement with a left
            // token and a constant numbers them 11 to 15 and ends at 16.
            if (commentDict != null && commentDict.Count > 0)
            {
                IList<TokenAndCommentsOpns> tokenAndCommentsList = new List<TokenAndCommentsOpns>();
                var needInitinstanciation = false;
                IList<CommentGOpns> commentGList;
                TokenAndCommentsOpns tokenAndCommentsOpns = new TokenAndCommentsOpns();
                var curToken = statement.LeftOperandTokenString;
                if (!string.IsNullOrEmpty(curToken))
                {
                    tokenAndCommentsOpns.Token = TokenOpns.Fill(curToken, NumBlCrIndex.Instruction);
                    ++numberTokens;

                    // CommentGOpns.Fill takes the comments belonging to the current token number
                    // from the dictionary and may advance numberTokens through the ref.
                    commentGList = CommentGOpns.Fill(commentDict, ref numberTokens);
                    if (commentGList != null && commentGList.Count > 0)
                    {
                        tokenAndCommentsOpns.CommentGList = commentGList;
                        tokenAndCommentsOpns.IsCommentGListDefined = true;
                        needInitinstanciation = true;
                    }

                    tokenAndCommentsList.Add(tokenAndCommentsOpns);
                }

                tokenAndCommentsOpns = new TokenAndCommentsOpns();
                tokenAndCommentsOpns.Token = TokenOpns.Fill("[", NumBlCrIndex.OpeningBracket);
                tokenAndCommentsOpns.Token.NumBLsIntegerAttribute = OpnsStaticHelper2.FillNumBLIntegerAttribute(NumBlCrIndex.OpeningBracket);
                tokenAndCommentsOpns.Token.IsNumBLsIntegerAttributeDefined = (null != tokenAndCommentsOpns.Token.NumBLsIntegerAttribute);
                ++numberTokens;
                commentGList = CommentGOpns.Fill(commentDict, ref numberTokens);
                if (commentGList != null && commentGList.Count > 0)
                {
                    tokenAndCommentsOpns.CommentGList = commentGList;
                    tokenAndCommentsOpns.IsCommentGListDefined = true;
                    needInitinstanciation = true;
                }

                tokenAndCommentsList.Add(tokenAndCommentsOpns);

                if (!string.IsNullOrEmpty(access))
                {
                    tokenAndCommentsOpns = new TokenAndCommentsOpns();
                    tokenAndCommentsOpns.Token = TokenOpns.Fill(access, NumBlCrIndex.RegisterIndirect);
                    tokenAndCommentsOpns.Token.NumBLsIntegerAttribute = OpnsStaticHelper2.FillNumBLIntegerAttribute(NumBlCrIndex.RegisterIndirect);
                    tokenAndCommentsOpns.Token.IsNumBLsIntegerAttributeDefined = (null != tokenAndCommentsOpns.Token.NumBLsIntegerAttribute);
                    ++numberTokens;
                    commentGList = CommentGOpns.Fill(commentDict, ref numberTokens);
                    if (commentGList != null && commentGList.Count > 0)
                    {
                        tokenAndCommentsOpns.CommentGList = commentGList;
                        tokenAndCommentsOpns.IsCommentGListDefined = true;
                        needInitinstanciation = true;
                    }
                    tokenAndCommentsList.Add(tokenAndCommentsOpns);

                    tokenAndCommentsOpns = new TokenAndCommentsOpns();
                    tokenAndCommentsOpns.Token = TokenOpns.Fill(",", NumBlCrIndex.Comma);
                    tokenAndCommentsOpns.Token.NumBLsIntegerAttribute = OpnsStaticHelper2.FillNumBLIntegerAttribute(NumBlCrIndex.Comma);
                    tokenAndCommentsOpns.Token.IsNumBLsIntegerAttributeDefined = (null != tokenAndCommentsOpns.Token.NumBLsIntegerAttribute);
                    ++numberTokens;
                    commentGList = CommentGOpns.Fill(commentDict, ref numberTokens);
                    if (commentGList != null && commentGList.Count > 0)
                    {
                        tokenAndCommentsOpns.CommentGList = commentGList;
                        tokenAndCommentsOpns.IsCommentGListDefined = true;
                        needInitinstanciation = true;
                    }
                    tokenAndCommentsList.Add(tokenAndCommentsOpns);
                }

                if (statement.FirstOperand != null && statement.FirstOperand.OperandData.Constant != null)
                {
                    tokenAndCommentsOpns = new TokenAndCommentsOpns();
                    curToken = statement.FirstOperand.OperandData.Constant.Value;
                    tokenAndCommentsOpns.Token = TokenOpns.Fill(curToken, NumBlCrIndex.Operand);
                    ++numberTokens;

                    commentGList = CommentGOpns.Fill(commentDict, ref numberTokens);
                    if (commentGList != null && commentGList.Count > 0)
                    {
                        tokenAndCommentsOpns.CommentGList = commentGList;
                        tokenAndCommentsOpns.IsCommentGListDefined = true;
                        needInitinstanciation = true;
                    }

                    tokenAndCommentsList.Add(tokenAndCommentsOpns);
                }

                // The built list is kept only if at least one token got a comment; otherwise the
                // tokens are dropped, though their numbers stay counted.
                if (needInitinstanciation)
                {
                    indrectOpns.TokenAndCommentsList = tokenAndCommentsList;
                    indrectOpns.IsTokenAndCommentsListDefined = true;
                }
            }

            // A non-constant operand is written as a nested Access, which numbers its own tokens
            // through the same counter and reads the same comment dictionary.
            if (statement.FirstOperand != null && statement.FirstOperand.OperandData.Constant == null)
            {
                indrectOpns.Access = AccessOpns.Fill(
                    dependency, 
                    statement.FirstOperand.UId, 
                    statement.FirstOperand.OperandData, 
                    ref numberTokens, 
                    commentItems: commentDict);
                indrectOpns.Access.NumBLsIntegerAttribute = OpnsStaticHelper2.FillNumBLIntegerAttribute(NumBlCrIndex.Operand);
                indrectOpns.Access.IsNumBLsIntegerAttributeDefined = (indrectOpns.Access.NumBLsIntegerAttribute != null);

                if (indrectOpns.Access != null)
                {
                    indrectOpns.IsAccessDefined = true;
                }
            }
            // This final increment is always applied, so even an empty statement advances the
            // counter by one.
            ++numberTokens;

            statement.CurrentTokenNumber = numberTokens;

            return indrectOpns;
        }

        #endregion //Fill
    }
}
