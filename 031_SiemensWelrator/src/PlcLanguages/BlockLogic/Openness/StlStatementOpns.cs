/*
 * Holds one STL statement in the Openness exchange model as five optional parts: comments before
 * the label, a label declaration, the STL token, comments after the token, and an access. Each
 * part has its own Is…Defined flag. Import reads the parts from XML and Export writes them back in
 * a fixed order. Fill builds the object from an IStatementDataEOM statement, and Create writes it
 * back into one. Create threads a single CreateParameters object through its helpers in a set
 * order. That object carries the running token position ActPosition and collects comments, operand
 * uids, access kind, range, width and call data for the final CreateStlStatement step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Block.EOM;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Each optional part pairs a value with a flag. Export and the Create helpers test the flag,
    /// not the value, so a part assigned without setting its flag is neither exported nor created.
    /// </summary>
    public class StlStatementOpns :
        GeneralOpns
    {
        #region c'tors
        /// <summary>
        /// Clear leaves every part undefined, gives Attributes a fresh empty attributes object and
        /// sets Language to STL, so a new instance can be exported or compared without null checks
        /// on Attributes.
        /// </summary>
        public StlStatementOpns()
        {
            Clear();
        }

        /// <summary>
        /// Marks the token and the access as defined even when null is passed for them. The label
        /// declaration and both comment lists stay undefined, as Clear left them.
        /// </summary>
        public StlStatementOpns(
            StlStatementAttributesOpns attributes,
            StlTokenOpns stlToken,
            AccessOpns access
        ) : this()
        {
            Attributes = attributes;
            StlToken = stlToken;
            IsStlTokenDefined = true;
            Access = access;
            IsAccessDefined = true;
        }

        /// <summary>
        /// Deep copy built on each part's Clone. Each flag is copied on its own, whether or not its
        /// value is null, so a defined flag with a null value survives the copy. Attributes is
        /// cloned without a null check, so the source must have Attributes set. Comment lists are
        /// rebuilt as new List instances holding cloned items.
        /// </summary>
        public StlStatementOpns(StlStatementOpns opns): this()
        {
            if (opns == null)
            {
                throw new ArgumentNullException(nameof(opns));
            }

            Attributes = (StlStatementAttributesOpns)opns.Attributes.Clone();

            IsAccessDefined = opns.IsAccessDefined;
            if (opns.Access != null)
            {
                Access = (AccessOpns)opns.Access.Clone();
            }

            IsLabelDeclarationDefined = opns.IsLabelDeclarationDefined;
            if (opns.LabelDeclaration != null)
            {
                LabelDeclaration = (LabelDeclarationOpns)opns.LabelDeclaration.Clone();
            }

            IsStlTokenDefined = opns.IsStlTokenDefined;
            if (opns.StlToken != null)
            {
                StlToken = (StlTokenOpns)opns.StlToken.Clone();
            }

            IsCommentsBeforeLabelDeclarationDefined = opns.IsCommentsBeforeLabelDeclarationDefined;
            if (opns.CommentsBeforeLabelDeclaration != null)
            {
                CommentsBeforeLabelDeclaration = opns.CommentsBeforeLabelDeclaration.Select(c => (CommentGOpns)c.Clone()).ToList();
            }

            IsCommentsAfterStlTokenDefined = opns.IsCommentsAfterStlTokenDefined;
            if (opns.CommentsAfterStlToken != null)
            {
                CommentsAfterStlToken = opns.CommentsAfterStlToken.Select(c => (CommentGOpns)c.Clone()).ToList();
            }
        }

        /// <summary>
        /// C'tor, which use a reader as a parameter
        /// </summary>
        /// <param name="xmlReader">reader for initialization</param>
        /// <param name="parentUId">parent UId</param>
        public StlStatementOpns(XmlReader xmlReader, string parentUId): this()
        {
            // Import gets an empty parent id here and replaces it with the statement's own UId
            // when the attributes define one, so that UId becomes the context for every child
            // part.
            Import(xmlReader, ProgrammingLanguage.STL, string.Empty);
        }
        #endregion c'tors
        #region properties

        #region CommentsBeforeLabelDeclaration
        public IList<CommentGOpns> CommentsBeforeLabelDeclaration { get; set; }
        public bool IsCommentsBeforeLabelDeclarationDefined { get; set; }
        #endregion

        #region LabelDeclaration
        public LabelDeclarationOpns LabelDeclaration { get; set; }
        public bool IsLabelDeclarationDefined { get; set; }
        #endregion

        #region StlToken
        public StlTokenOpns StlToken { get; set; }
        public bool IsStlTokenDefined { get; set; }
        #endregion

        #region CommentsAfterStlToken
        public IList<CommentGOpns> CommentsAfterStlToken { get; set; }
        public bool IsCommentsAfterStlTokenDefined { get; set; }
        #endregion

        #region Access
        public AccessOpns Access { get; set; }
        public bool IsAccessDefined { get; set; }
        #endregion        

        #endregion properties

        #region public methodes

        /// <summary>
        /// imports the XmlReader in GeneralOpns members
        /// </summary>
        public override void Import(
            XmlReader xmlReader, 
            ProgrammingLanguage language = ProgrammingLanguage.UNDEFINED,
            string parentUId = "",
            object extraParams = null)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            // Attributes are read from the current node before any Read call, so the reader must
            // be positioned on the StlStatement start element. The UId found there becomes the
            // parent id for child imports and for the unsupported-tag error.
            Attributes = new StlStatementAttributesOpns(xmlReader,""); //to get UID
            if (Attributes.IsUIdDefined)
            {
                parentUId = Attributes.UId.ToString();
            }

            // Only LabelDeclaration, StlToken and Access update this value; comments never do. A
            // comment is placed by the last structural element seen. With none seen yet it goes to
            // the before-label list, and after StlToken it goes to the after-token list. Comments
            // seen after LabelDeclaration or Access match no case, so they are not stored, but
            // they still count as found.
            string lastElementReaded = string.Empty;
            // Set after Skip(), because Skip already leaves the reader on the next node. Calling
            // Read again on the next pass would jump over that node, which may be a sibling part
            // or a comment.
            bool skipElement = false;
            bool wasElementFound = false;

            // An empty <StlStatement/> ends the loop before any Read, so such a statement has no
            // children. Otherwise the loop calls Read unless the previous case already advanced
            // with Skip, and it stops when Read returns false. Only Element nodes are examined, so
            // end tags, whitespace and text pass through unchanged.
            while (!(xmlReader.IsEmptyElement && xmlReader.Name == "StlStatement") && (skipElement || xmlReader.Read()))
            {
                skipElement = false;
                wasElementFound = false;

                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    switch (xmlReader.Name)
                    {
                        case "LabelDeclaration":
                            lastElementReaded = xmlReader.Name;
                            // The label importer reads from the main reader directly and no Skip
                            // follows. Reading goes on from wherever that importer leaves the
                            // reader.
                            LabelDeclaration = LabelDeclarationOpns.Import(xmlReader, ProgrammingLanguage.STL, parentUId);
                            IsLabelDeclarationDefined = true;
                            wasElementFound = true;
                            break;

                        case "StlToken":
                            lastElementReaded = xmlReader.Name;
                            // A subtree reader limits the token importer to the StlToken element.
                            // Skip then moves the main reader past the whole element, whatever the
                            // subtree reader consumed.
                            var stlSubtree = xmlReader.ReadSubtree();
                            stlSubtree.MoveToContent();

                            StlToken = StlTokenOpns.Import(stlSubtree, parentUId);

                            xmlReader.Skip();
                            skipElement = true;
                            IsStlTokenDefined = true;
                            wasElementFound = true;
                            break;

                        case "Access":
                            lastElementReaded = xmlReader.Name;
                            var accessSubtree = xmlReader.ReadSubtree();
                            accessSubtree.MoveToContent();


                            // The V15 access logic is the default. Only XML in schema version V1,
                            // as checked on the current reader, switches to the V14SP1 logic
                            // before AccessOpns parses the element.
                            ICalculateInterface accessStrategy = new OtherLanguageAccessLogicV15();

                            if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
                            {
                                accessStrategy = new OtherLanguageAccessLogicV14SP1();
                            }
                            
                            var access = new AccessOpns(accessStrategy,
                                                        xmlReader,
                                                        language, 
                                                        parentUId, 
                                                        OtherLanguageAccessOpns.Brivobex);
                            Access = access;

                            xmlReader.Skip();
                            skipElement = true;
                            IsAccessDefined = true;
                            wasElementFound = true;
                            break;

                        case "Comment":
                        case "LineComment":
                            // Comments get the statement's own UId as their parent, whichever list
                            // they end up in.
                            var comment = CommentGOpns.Import(xmlReader, Attributes.UId.ToString(), ProgrammingLanguage.STL);

                            switch (lastElementReaded)
                            {
                                case "Comment":
                                case "LineComment":
                                case "":
                                    if (!IsCommentsBeforeLabelDeclarationDefined)
                                    {
                                        IsCommentsBeforeLabelDeclarationDefined = true;
                                        CommentsBeforeLabelDeclaration = new List<CommentGOpns>();
                                    }

                                    CommentsBeforeLabelDeclaration.Add(comment);
                                    break;

                                case "StlToken":
                                    if (!IsCommentsAfterStlTokenDefined)
                                    {
                                        IsCommentsAfterStlTokenDefined = true;
                                        CommentsAfterStlToken = new List<CommentGOpns>();
                                    }
                                    
                                    CommentsAfterStlToken.Add(comment);
                                    break;
                            }
                            wasElementFound = true;
                            break;

                        default:
                            break;
                    }

                    // Any element name other than LabelDeclaration, StlToken, Access, Comment or
                    // LineComment ends the import with a UserException that gives the tag name and
                    // the statement's parent id.
                    if (!wasElementFound)
                    {
                        throw new UserException("FeedbackOpenness",
                            "Opns_Fbk_NotSupportedTagOrAttr", 
                            (MultilingualText)xmlReader.Name, 
                            (MultilingualText)parentUId);
                    }
                }
            }
        }

        /// <summary>
        /// exports all members in xml file
        /// </summary>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }
            
            // Children are written in a fixed order: before-comments, label, token,
            // after-comments, access. Import sorts comments by the preceding element, so on
            // re-import the before-comments (no element yet) and the after-comments (after
            // StlToken) land back in the same lists.
            xmlWriter.WriteStartElement("StlStatement");
            // Attributes is exported without a flag or null check; Clear and every constructor set
            // it, so it must not be set to null from outside.
            Attributes.Export(xmlWriter, flags);

            if (IsCommentsBeforeLabelDeclarationDefined)
            {
                CommentGOpns.Export(xmlWriter, flags, CommentsBeforeLabelDeclaration, ProgrammingLanguage.STL);
            }

            if (IsLabelDeclarationDefined)
            {
                LabelDeclarationOpns.Export(xmlWriter, flags, LabelDeclaration, ProgrammingLanguage.STL);
            }

            if (IsStlTokenDefined)
            {
                StlTokenOpns.Export(xmlWriter, flags, StlToken, ProgrammingLanguage.STL);
            }

            if (IsCommentsAfterStlTokenDefined)
            {
                CommentGOpns.Export(xmlWriter, flags, CommentsAfterStlToken, ProgrammingLanguage.STL);
            }

            if (IsAccessDefined)
            {
                // Access takes this statement's Language just before export. That is STL as set by
                // Clear, unless Language has been changed since.
                Access.Language = Language;
                Access.Export(xmlWriter, flags);
            }

            xmlWriter.WriteEndElement();
        }
                
        /// <summary>
        /// Clear the members
        /// </summary>
        public override void Clear()
        {
            // Attributes is replaced with an empty object instead of null, because Export, Create
            // and Equals read it without a null check. Every other part returns to null with its
            // flag false.
            Attributes = new StlStatementAttributesOpns();
            IsAccessDefined = false;
            Access = null;
            IsCommentsAfterStlTokenDefined = false;
            CommentsAfterStlToken = null;
            IsCommentsBeforeLabelDeclarationDefined = false;
            CommentsBeforeLabelDeclaration = null;
            IsLabelDeclarationDefined = false;
            LabelDeclaration = null;
            IsStlTokenDefined = false;
            StlToken = null;

            Language = ProgrammingLanguage.STL;
        }

        internal static void Create(
            CreateDependency dependency,
            StlStatementOpns statementOpns, 
            IStatementDataEOM statement,
            bool isInstance)
        {
            // Turns this Openness object into the given EOM statement. Only the Openness object
            // and the dependency are checked here; statement is used without a check by the
            // helpers and CreateStlStatement.
            if (statementOpns == null)
            {
                throw new ArgumentNullException(nameof(statementOpns));
            }
            if (dependency == null)
            {
                throw new ArgumentNullException(nameof(dependency));
            }

            // These locals start at "nothing" values (null, 0, No_oprt, undef). Any part the
            // helpers do not produce reaches CreateStlStatement with these defaults.
            IIdentDataEOM labelData = null;
            int labelUId = 0;
            OperatorOpns operatorOpns = OperatorOpns.No_oprt;
            STLAccessEOM  access = STLAccessEOM.undef;
            OperandRange range = OperandRange.undef;
            OperandWidth width = OperandWidth.undef;
            IIdentDataEOM firstOperandIdent = null;
            IIdentDataEOM secondOperandIdent = null;

            // Positions count from 1, as in Fill, which resets CurrentTokenNumber to 1. ParentUid
            // is set empty here and overwritten with the statement UId on the next line, so every
            // helper reports errors against this statement.
            CreateParameters createParams = new CreateParameters {
                                            ActPosition = 1, 
                                            Dependency = dependency, 
                                            ParentUid = string.Empty };
            createParams.ParentUid = statementOpns.Attributes.UId.ToString();

            // Runs first so ActPosition moves past the leading comments before the token and label
            // are placed.
            CreateCommentsBeforeLabelDeclaration(dependency, statementOpns, createParams);

            int stlTokenLength;
            // CreateStlToken puts ActPosition back to its entry value and returns only the token's
            // own length. That lets the label declaration be created from the same starting
            // position on the next line.
            operatorOpns = CreateStlToken(statementOpns, createParams, out stlTokenLength);

            labelData = CreateLabelDeclaration(statementOpns, createParams, out labelUId);

            // Adds the token length to whatever position the label creation left, so the trailing
            // comments start after the token.
            createParams.ActPosition += stlTokenLength;

            CreateCommentsAfterStlToken(dependency, statementOpns, createParams);

            // CreateAccess already sets the first operand on the statement when it returns an
            // ident, using createParams.Uid.
            firstOperandIdent = CreateAccess(statementOpns, statement, createParams);

            // Each value stays at undef unless access or token creation marked it as set in
            // createParams.
            if (createParams.IsSetAwlAccess)
            {
                access = createParams.AwlAccess;
            }
            if (createParams.IsSetRange)
            {
                range = createParams.Range;
            }
            if (createParams.IsSetWidth)
            {
                width = WidthOpnsMapper.WidthOpnsToOperandWidth(createParams.Width);
            }


            // Handles an instance DB found during access creation. The DB becomes the first
            // operand only for a call whose instance is a local variable, or a global variable
            // with more than one component when isInstance is false. Example: a call of a global
            // instance with two components and isInstance false replaces the first operand that
            // CreateAccess set. In all other cases it becomes the second operand.
            if (createParams.InstanceDB != null && createParams.IsSetSecondUid)
            {
                secondOperandIdent = createParams.InstanceDB;

                bool setAsFirstOperand = false;
                if (statementOpns.IsAccessDefined)
                {
                    OpnsOperandScope? instanceScope = statementOpns.Access?.Instruction?.Instance?.SymbolTInstanceT.Attributes.Scope;
                    OpnsOperandScope accessScope = ((AttributesOpns)statementOpns.Access?.Attributes).Scope;
                    // When there is no instruction or instance, componentCount and instanceScope
                    // are null. C# lifted comparisons with null are false, so setAsFirstOperand is
                    // then false.
                    int? componentCount = statementOpns.Access?.Instruction?.Instance?.SymbolTInstanceT.ComponentAndCommentList.Select(x => x.Component).ToList().Count;

                    setAsFirstOperand = secondOperandIdent != null &&
                                        accessScope == OpnsOperandScope.Call &&
                                        (instanceScope == OpnsOperandScope.LocalVariable ||
                                         instanceScope == OpnsOperandScope.GlobalVariable && componentCount > 1 && !isInstance);
                }

                if (setAsFirstOperand)
                {
                    statement.SetFirstOperand(createParams.SecondUid, secondOperandIdent);
                }
                else
                {
                    statement.SetSecondOperand(createParams.SecondUid, createParams.InstanceDB);
                }
            }

            // Holds the before-comments and then the after-comments, in that order, because both
            // helpers append to the same list. It stays null when neither list was defined, and
            // CreateStlStatement then keeps the statement's existing comment array.
            ICommentItemEOM[] commentArray = null;
            if (createParams.IsSetCommentList)
            {
                commentArray = createParams.CommentList.ToArray();
            }

            CreateStlStatement(statementOpns,
                createParams,
                statement,
                labelData,
                labelUId,
                operatorOpns,
                firstOperandIdent,
                secondOperandIdent,
                commentArray,
                access,
                range,
                width,
                isInstance);
        }

        /// <summary>
        /// Fill the Opns
        /// </summary>
        internal static StlStatementOpns Fill(
            CreateDependency dependency,
            IStatementDataEOM statement)
        {
            // Reverse of Create: reads the EOM statement into a new Openness object. Parts are
            // visited in the same order Export writes them, and all of them share one running
            // position.
            if (statement == null)
            {
                throw new ArgumentNullException(nameof(statement));
            }
            if (dependency == null)
            {
                throw new ArgumentNullException(nameof(dependency));
            }

            StlStatementOpns stlStatement = new StlStatementOpns();
            stlStatement.Attributes = StlStatementAttributesOpns.Fill(statement);
            // The statement's CurrentTokenNumber and the local position both start at 1. Each
            // part's Fill advances actPosition by ref, so the order of the blocks below sets which
            // positions each part takes.
            int actPosition = statement.CurrentTokenNumber = 1;
            
            // One dictionary, keyed by int, is shared by the header comments, the label, the token
            // and the trailing comments. Each of those Fill calls gets it together with the
            // current actPosition.
            Dictionary<int, ICommentItemEOM> commentDict = LineCommentOpns.GetCommentDict(statement.CommentArray);

            // The statement's blank counts are passed to a static helper before any part is
            // filled.
            OpnsStaticHelper2.SetNumBLsArray(statement.NumberOfBlanks);

            // HEADER COMMENTS
            if (commentDict != null && commentDict.Count > 0)
            {
                // The header call passes false and the trailing call passes whether the statement
                // has no first operand. An empty or null result leaves the list undefined, so
                // Export writes no empty comment group.
                IList<CommentGOpns> headerComments = CommentGOpns.Fill(commentDict, ref actPosition, false);
                if (headerComments != null && headerComments.Count > 0)
                {
                    stlStatement.CommentsBeforeLabelDeclaration = headerComments;
                    stlStatement.IsCommentsBeforeLabelDeclarationDefined = true;
                }
            }

            // LABEL DECL
            if (statement.Label != null)
            {
                // A label exists only when the statement has one, and it is filled from the
                // label's operand data with a fixed 0 argument.
                LabelDeclarationOpns labelDeclaration = LabelDeclarationOpns.Fill(dependency, 0, statement.Label.OperandData, ref actPosition, commentDict);
                stlStatement.LabelDeclaration = labelDeclaration;
                stlStatement.IsLabelDeclarationDefined = true;
            }

            // STL TOKEN
            ConditionOpns condition;
            OperatorOpns operatorOpns;
            // The EOM operator must map to an Openness operator plus a condition; if it does not,
            // the export fails. The condition found here goes into the token rather than into the
            // access.
            if (!OperatorOpnsMapper.TryToOperatorOpns(statement.STLOperator, out operatorOpns, out condition))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_ExportError");
            }

            StlTokenOpns stlToken = StlTokenOpns.Fill(operatorOpns, condition, statement.OperationToken, ref actPosition, commentDict);
            stlStatement.StlToken = stlToken;
            stlStatement.IsStlTokenDefined = true;

            // COMMENTS AFTER
            if (commentDict != null && commentDict.Count > 0)
            {
                IList<CommentGOpns> commentsAfterToken = CommentGOpns.Fill(commentDict, ref actPosition, statement.FirstOperand == null);
                if (commentsAfterToken != null && commentsAfterToken.Count > 0)
                {
                    stlStatement.CommentsAfterStlToken = commentsAfterToken;
                    stlStatement.IsCommentsAfterStlTokenDefined = true;
                }
            }

            // The position reached after the trailing comments is written back to the statement
            // before AccessOpns.Fill, which gets the statement but not actPosition.
            statement.CurrentTokenNumber = actPosition;

            // A null result means the statement has no access, so the access stays undefined.
            AccessOpns access = AccessOpns.Fill(dependency, statement);
            if (access != null)
            {
                stlStatement.Access = access;
                stlStatement.IsAccessDefined = true;
            }

            return stlStatement;
        }
        #endregion public methodes

        #region private methodes

        /// <summary>
        /// Calls the EOM functions to create a statement.
        /// </summary>
        private static void CreateStlStatement(
            StlStatementOpns statementOpns,
            CreateParameters createParams,
            IStatementDataEOM statement,
            IIdentDataEOM labelData,
            int labelUId,
            OperatorOpns operatorOpns,
            IIdentDataEOM firstOperandIdent,
            IIdentDataEOM secondOperandIdent,
            ICommentItemEOM[] commentArray,
            STLAccessEOM access,
            OperandRange range,
            OperandWidth width,
            bool isInstance)
        {
            // Writes everything collected in createParams into the statement in this order: label,
            // access kind, range and width, comments, call info, attributes, operands, operator,
            // then operation token.
            if (createParams == null)
            {
                throw new ArgumentNullException(nameof(createParams));
            }

            if (labelData != null)
            {
                statement.SetLabel(labelUId, labelData);
            }

            // Written even when undef, so a statement being rebuilt loses any earlier access kind,
            // range or width that the new data does not set.
            statement.Access = access;
            statement.Range = range;
            statement.Width = width;

            if (commentArray != null)
            {
                statement.CommentArray = commentArray;
            }

            // Call info is built only when access creation supplied callee data. SetCallInfoData
            // then relies on statementOpns.Access being non-null.
            if (createParams.CalleeData != null)
            {
                SetCallInfoData(statement, createParams, statementOpns);
            }

            StlStatementAttributesOpns.Create(statement,
                                              createParams.Dependency,
                                              (StlStatementAttributesOpns)statementOpns.Attributes,
                                              ProgrammingLanguage.STL);

            // Operands are set again only when neither width nor range was set. The same
            // call/instance rule as in Create decides whether the instance DB takes the first
            // operand. Otherwise the first and second operands are set from their idents, each
            // only when present.
            if (createParams.IsSetWidth == false && createParams.IsSetRange == false)
            {
                bool setAsFirstOperand = false;
                if (statementOpns.IsAccessDefined)
                {
                    OpnsOperandScope? instanceScope = statementOpns.Access?.Instruction?.Instance?.SymbolTInstanceT.Attributes.Scope;
                    OpnsOperandScope accessScope = ((AttributesOpns)statementOpns.Access?.Attributes).Scope;
                    int? componentCount = statementOpns.Access?.Instruction?.Instance?.SymbolTInstanceT.ComponentAndCommentList.Select(x => x.Component).ToList().Count;

                    setAsFirstOperand = secondOperandIdent != null &&
                                        accessScope == OpnsOperandScope.Call &&
                                        (instanceScope == OpnsOperandScope.LocalVariable ||
                                         instanceScope == OpnsOperandScope.GlobalVariable && componentCount > 1 && !isInstance);
                }

                if (setAsFirstOperand)
                {
                    statement.SetFirstOperand(createParams.SecondUid, secondOperandIdent);
                }
                else
                {
                    if (firstOperandIdent != null)
                    {
                        statement.SetFirstOperand(createParams.Uid, firstOperandIdent);
                    }
                    if (secondOperandIdent != null)
                    {
                        statement.SetSecondOperand(createParams.SecondUid, secondOperandIdent);
                    }
                }
            }

            // The condition defaults to Undef. When set, it comes from the access statusword,
            // which CreateStlToken copies, or from token creation.
            ConditionOpns condition = ConditionOpns.Undef;
            if (createParams.IsSetCondition)
            {
                condition = createParams.Condition;
            }
            // An empty row maps straight to EMPTY_LINE without the mapper. Any other operator must
            // combine with the condition into an EOM operator, and a combination the mapper does
            // not support throws with the statement id, operator and condition.
            if (operatorOpns == OperatorOpns.EMPTY_ROW)
            {
                statement.STLOperator = STLOperatorEOM.EMPTY_LINE;
            }
            else
            {
                STLOperatorEOM stlOperatorToSet;
                if (!OperatorOpnsMapper.TryToSTLOperatorEOM(operatorOpns, condition, out stlOperatorToSet) && operatorOpns != OperatorOpns.EMPTY_ROW)
                {
                    throw new UserException("FeedbackOpenness",
                        "Openness_FeedBack_StatuswordNotSupportedByOperation",
                        (MultilingualText)createParams.ParentUid, (MultilingualText)operatorOpns.ToString(), (MultilingualText)condition.ToString());
                }

                statement.STLOperator = stlOperatorToSet;
            }

            // The operation token is written only when token creation marked it as set; otherwise
            // the statement keeps its current one.
            if (createParams.IsSetOperationToken)
            {
                statement.OperationToken = createParams.OperationToken;
            }
        }

        private static void SetCallInfoData(IStatementDataEOM statement, 
                                            CreateParameters createParams,
                                            StlStatementOpns statementOpns)
        {
            // The call info is created on the statement itself. Parameters come from the access
            // CallInfo when it is defined and present, otherwise from the Instruction. With
            // neither, no parameters are created. A fixed template compiler name is always
            // assigned.
            ISTLCallInfoDataEOM callInfo = statement.CreateCallInfo();
            IList<ParameterOpns> parametersOpns = null;

            if (statementOpns.Access.IsCallInfoDefined && statementOpns.Access.CallInfo != null)
            {
                parametersOpns = statementOpns.Access.CallInfo.ParameterList;
            }
            else if (statementOpns.Access.IsInstructionDefined && statementOpns.Access.Instruction != null)
            {
                parametersOpns = statementOpns.Access.Instruction.ParameterList;
            }

            callInfo.InstanceDBData =  createParams.InstanceDB;
            callInfo.CalleeData = createParams.CalleeData;
            callInfo.UId = createParams.BlockInterfaceInfoUid;
            callInfo.IdentData = createParams.IdentData;
            callInfo.TemplateCompiler = "Siemens.Welrator.IECPL";

            // Template values are split by type into operation, type and cardinality lists of
            // name/value pairs. Cardinality values are turned into integers by
            // GetTemplateCardinality, which is also given the statement UId.
            if (statementOpns.Access?.Instruction?.TemplateValueList != null)
            {
                callInfo.TemplateOperation = statementOpns.Access?.Instruction?.TemplateValueList
                    .Where(o => ((TemplateValueAttributesOpns)o.Attributes).Type == TemplateType.TypeOperation)
                    .Select(entry => new Tuple<string, string>(((TemplateValueAttributesOpns)entry.Attributes).Name, entry.Value))
                    .ToList();

                callInfo.TemplateType = statementOpns.Access?.Instruction?.TemplateValueList
                    .Where(o => ((TemplateValueAttributesOpns)o.Attributes).Type == TemplateType.TypeType)
                    .Select(entry => new Tuple<string, string>(((TemplateValueAttributesOpns)entry.Attributes).Name, entry.Value))
                    .ToList();

                callInfo.TemplateCardinality = statementOpns.Access?.Instruction?.TemplateValueList
                    .Where(o => ((TemplateValueAttributesOpns)o.Attributes).Type == TemplateType.TypeCardinality)
                    .Select(entry => new Tuple<string, int>(((TemplateValueAttributesOpns)entry.Attributes).Name, TemplateValueOpns.GetTemplateCardinality(entry.Value, statement.UId.ToString())))
                    .ToList();
            }

            SetCallInfoParameters(createParams, parametersOpns, callInfo);
        }

        private static void SetCallInfoParameters(CreateParameters createParams,
                                                  IList<ParameterOpns> parametersOpns, 
                                                  ISTLCallInfoDataEOM callInfo)
        {
            if (parametersOpns != null)
            {
                // Parameters are numbered from 0 in list order and passed as the running index,
                // with a constant 0 in the preceding argument. Reordering the list changes which
                // index each parameter gets.
                int inParameters = 0;
                foreach (var param in parametersOpns)
                {
                    ParameterOpns.Create(param,
                                        createParams.Dependency,
                                        callInfo,
                                        0,
                                        inParameters++,
                                        ProgrammingLanguage.STL,
                                        createParams.ParentUid);
                }
            }
        }

        private static IIdentDataEOM CreateAccess(StlStatementOpns statementOpns, 
                                                  IStatementDataEOM statement, 
                                                  CreateParameters createParams)
        {
            IIdentDataEOM firstOperandIdent = null;
            // Without a defined access, the method returns null and the statement's operands are
            // left alone here.
            if (statementOpns.IsAccessDefined)
            {
                firstOperandIdent = AccessOpns.Create(statementOpns.Access, 
                    createParams, 
                    ProgrammingLanguage.STL);

                if (firstOperandIdent != null)
                {
                    statement.SetFirstOperand(createParams.Uid, firstOperandIdent);
                }
            }

            return firstOperandIdent;
        }

        private static void CreateCommentsAfterStlToken(CreateDependency dependency, 
                                                        StlStatementOpns statementOpns, CreateParameters createParams)
        {
            if (statementOpns.IsCommentsAfterStlTokenDefined)
            {
                // A local copy of ActPosition goes to the comment creator by ref and is written
                // back, so the shared position moves past every trailing comment. The comments are
                // appended after any leading ones already in the list.
                int actPosition = createParams.ActPosition;

                IList<ICommentItemEOM> commentList = CommentGOpns.Create(statementOpns.CommentsAfterStlToken, dependency, ref actPosition, ProgrammingLanguage.STL, createParams.ParentUid);

                createParams.ActPosition = actPosition;

                if (createParams.CommentList == null)
                {
                    createParams.CommentList = new List<ICommentItemEOM>();
                }
                createParams.CommentList.AddRange(commentList);
            }
        }

        private static IIdentDataEOM CreateLabelDeclaration(StlStatementOpns statementOpns, 
                                                            CreateParameters createParams, 
                                                            out int labelUId)
        {
            labelUId = 0;
            IIdentDataEOM labelData = null;
            if (statementOpns.IsLabelDeclarationDefined)
            {
                labelData = LabelDeclarationOpns.Create(statementOpns.LabelDeclaration, 
                    createParams, 
                    ProgrammingLanguage.STL);

                // The label uid is read from createParams.Uid right after the label is created.
                // Create later reads createParams.Uid again for the first operand after access
                // creation, so it must be captured here.
                labelUId = createParams.Uid;
            }

            return labelData;
        }

        private static OperatorOpns CreateStlToken(StlStatementOpns statementOpns, 
                                                   CreateParameters createParams, out int stlTokenLength)
        {
            // The parent id is used only for the error messages below. It prefers the statement's
            // own UId when the attributes define one.
            string parentUid = createParams.ParentUid;
            if ((statementOpns.Attributes.IsUIdDefined))
            {
                parentUid = statementOpns.Attributes.UId.ToString();
            }

            OperatorOpns operatorOpns = OperatorOpns.No_oprt;
            stlTokenLength = 0;
            //If we got an STLToken, we'll set the operation.
            if (statementOpns.IsStlTokenDefined)
            {
                // Counts the positions the label declaration takes before the token: one for the
                // label, one per comment before the colon, one for the colon, and one per comment
                // after it. Example: a label with two comments before the colon and none after
                // gives 1 + 2 + 1 = 4.
                int parameterNumber = 0;

                //If there is a label declaration, we have to adjust the ActPosition
                //because these comments are just before the first operation token.
                if (statementOpns.IsLabelDeclarationDefined)
                {
                    parameterNumber += 1;  //Label declaration

                    if (statementOpns.LabelDeclaration.IsCommentListBeforeColonDefined)
                    {
                        parameterNumber += statementOpns.LabelDeclaration.CommentListBeforeColon.Count;
                    }

                    parameterNumber += 1;  //Colon

                    if (statementOpns.LabelDeclaration.IsCommentListAfterColonDefined)
                    {
                        parameterNumber += statementOpns.LabelDeclaration.CommentListAfterColon.Count;
                    }
                }

                // The position is moved past the label only while the token is created, so the
                // token is placed after the label, and it is restored at the end.
                int originActPosition = createParams.ActPosition;
                //The row can start after the label declaration.
                createParams.ActPosition += parameterNumber;

                // A statusword combination other than Undef is copied into createParams.Condition
                // before token creation. Token creation and the later operator mapping in
                // CreateStlStatement both see it.
                if (statementOpns.Access?.Statusword?.Attributes != null &&
                    statementOpns.Access.Statusword.Attributes.Combination != ConditionOpns.Undef)
                {
                    createParams.Condition = statementOpns.Access.Statusword.Attributes.Combination;
                }
                operatorOpns = StlTokenOpns.Create(statementOpns.StlToken, createParams, ProgrammingLanguage.STL);

                // A comment row is only valid when leading comments exist to carry its text;
                // without them creation fails.
                if (operatorOpns == OperatorOpns.COMMENT && !statementOpns.IsCommentsBeforeLabelDeclarationDefined)
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingCommentFromCommentRow", (MultilingualText)parentUid);
                }

                int parameterNumberAfterToken = createParams.ActPosition;
                // Token length is the position after the token minus the label positions and the
                // start. Example: start 1 and a label taking 4 put the token at 5. If the token
                // ends at 6, the length is 6 − 4 − 1 = 1, and ActPosition goes back to 1.
                stlTokenLength = parameterNumberAfterToken - parameterNumber - originActPosition;
                createParams.ActPosition = originActPosition;
            }
            else if (statementOpns.IsCommentsBeforeLabelDeclarationDefined ||
                     statementOpns.IsLabelDeclarationDefined ||
                     statementOpns.IsCommentsAfterStlTokenDefined ||
                     statementOpns.IsAccessDefined)
            {
                // A statement without a token may not have any other part. With nothing defined at
                // all, the method returns No_oprt and a length of 0.
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedTagOrAttribute",
                    (MultilingualText)"StlToken", (MultilingualText)parentUid);
            }

            return  operatorOpns;
        }

        private static void CreateCommentsBeforeLabelDeclaration(CreateDependency dependency, 
                                                                StlStatementOpns statementOpns,
                                                                CreateParameters createParams)
        {
            // Same pattern as the trailing comments, except it runs first and uses the attributes
            // UId directly as parent. That is the same value, because Create has already copied it
            // into ParentUid.
            if (statementOpns.IsCommentsBeforeLabelDeclarationDefined)
            {
                int actPosition = createParams.ActPosition;
                var commentList = CommentGOpns.Create(
                    statementOpns.CommentsBeforeLabelDeclaration,
                    dependency, ref actPosition, ProgrammingLanguage.STL,
                    statementOpns.Attributes.UId.ToString());

                createParams.ActPosition = actPosition;

                if (createParams.CommentList == null)
                {
                    createParams.CommentList = new List<ICommentItemEOM>();
                }
                createParams.CommentList.AddRange(commentList);
            }
        }
        /// <summary>
        /// Deep copy through the copy constructor, so changes to the clone's parts or comment lists
        /// do not reach this instance.
        /// </summary>
        public override object Clone()
        {
            return new StlStatementOpns(this);
        }

        public override bool Equals(object obj, bool isImport)
        {
            // A non-statement argument returns false.
            var other = obj as StlStatementOpns;

            if (other == null)
            {
                return false;
            }

            // Compares the attributes and every Is…Defined flag. Access, label and token are
            // compared only when this instance holds a value, and the isImport flag is forwarded
            // to those nested comparisons. The comment lists are compared through the shared
            // helper.
            bool equals = Attributes.Equals(other.Attributes);

            equals &= IsAccessDefined == other.IsAccessDefined;

            if (Access != null)
            {
                equals &= Access.Equals(other.Access, isImport);
            }

            equals &= IsCommentsAfterStlTokenDefined == other.IsCommentsAfterStlTokenDefined;

            equals &= OpnsStaticHelper2.AreObjectsEquals(CommentsAfterStlToken, other.CommentsAfterStlToken);

            equals &= IsCommentsBeforeLabelDeclarationDefined == other.IsCommentsBeforeLabelDeclarationDefined;

            equals &= OpnsStaticHelper2.AreObjectsEquals(CommentsBeforeLabelDeclaration, other.CommentsBeforeLabelDeclaration);

            equals &= IsLabelDeclarationDefined == other.IsLabelDeclarationDefined;

            if (LabelDeclaration != null)
            {
                equals &= LabelDeclaration.Equals(other.LabelDeclaration, isImport);
            }

            equals &= IsStlTokenDefined == other.IsStlTokenDefined;

            if (StlToken != null)
            {
                equals &= StlToken.Equals(other.StlToken, isImport);
            }

            return equals;
        }

        /// <summary>
        /// The plain object comparison is the non-import comparison.
        /// </summary>
        public override bool Equals(object other)
        {
            return Equals(other, false);
        }


        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion Private methodes
    }
}
