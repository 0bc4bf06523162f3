using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.Nodes;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using System.Drawing;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler
{
    /// <summary>
    /// Generic AST compiler for Basic arithmetic expression equations
    /// </summary>
    internal class CalcCompiler
    {
        #region Private fields

        /// <summary>
        /// The root of the expression tree; it carries the final storage location of the result.
        /// </summary>
        private IntermediateResultNode m_root;
        /// <summary>
        /// The node the next token attaches to or relative to; it moves as operators, inputs and
        /// parentheses are inserted.
        /// </summary>
        private CalcNode m_insertionPoint;
        private IFLDWire m_outputWire;
        private ICompilerTempIdentProvider m_CompilerTempIdentProvider;
        /// <summary>
        /// Intermediate storage slots that were released and can be given out again before new ones
        /// are created.
        /// </summary>
        private Stack<IIdent> m_reuseStack;
        /// <summary>
        /// Holds the insertion point at each open parenthesis so a close can return to it.
        /// </summary>
        private Stack<CalcNode> m_InsertionPointStack;

        // Needs to be member variable since the check tree needs to know data of the GenerateTreeFromToken call
        CalcTokenType m_lastTokenType;

        //needed if negation must be differed form subtraction
        string m_lastToken;

        private readonly bool m_traceTree = false;
        private readonly string m_PartName;

        private string m_equation = "";

        #endregion Private fields

        #region public properties

        /// <summary>
        /// project dependent ident manager
        /// </summary>
        public IIdentManager IdentManager { get; set; }

        public TypeClass OutputType { get; set; }

        private IIdentInfo IdentInfo { get; set; }

        public string TreeDebugXml
        {
            get
            {
                if (m_root != null)
                    return m_root.DebugXmlSubTree;
                return null;
            }
        }

        #endregion public properties

        #region Constructor

        /// <summary>
        /// Initializes the compiler with a project dependent IIdentManager.
        /// This c'tor should be used for making a project dependent version
        /// of the compiler.
        /// </summary>
        /// <param name="identInfo">the ident info</param>
        /// <param name="identManager">a project dependent implementation of IIdentManager</param>
        /// <param name="outputWire">wire receiving the result</param>
        /// <param name="outputType">type of the equation</param>
        public CalcCompiler(IIdentInfo identInfo, IIdentManager identManager, IFLDWire outputWire, TypeClass outputType)
            : this(identInfo)
        {
            if (outputWire == null)
                throw new ArgumentNullException("outputWire", "Calc output ident");

            if (identManager == null)
                throw new ArgumentNullException("identManager");

            Init(identManager, outputWire, outputType, outputWire.Net.TempIdentContainer.GetNewCompilerTempIdentProvider(UseVirtualNatives.Auto));
        }

        /// <summary>
        /// Initializes the compiler with the project dependent IIdentManager of the part.
        /// This c'tor should be used for making a project dependent version
        /// of the compiler.
        /// </summary>
        /// <param name="part">part to compile</param>
        public CalcCompiler(IFLDPart part)
            : this(part?.Net?.Dependency?.IdentInfo)
        {
            if (part == null)
                throw new ArgumentNullException("part");
            m_PartName = part.GateName;

            // The ident manager may be null for checking only; then no temporary ident provider is
            // requested.
            IIdentManager identManager = part.Net.Dependency.IdentManager;

            Init(identManager, part.AccessHelper.GetWire(PinNames.Out), part.SrcType, identManager == null ? null : part.Net.TempIdentContainer.GetNewCompilerTempIdentProvider(UseVirtualNatives.Auto));
        }

        /// <summary>
        /// Initializes the compiler with the ident info only.
        /// </summary>
        /// <param name="identInfo">the ident info</param>
        public CalcCompiler(IIdentInfo identInfo)
        {
            OutputType = TypeClass.UNDEF;
            IdentManager = null;
            m_CompilerTempIdentProvider = null;
            IdentInfo = identInfo ?? throw new ArgumentNullException("identInfo");
        }

        #endregion Constructor

        #region Init

        /// <summary>
        /// Initializes the compiler with a project dependent IIdentManager.
        /// </summary>
        /// <param name="identManager">a project dependent implementation of IIdentManager</param>
        /// <param name="outputWire">wire receiving the result</param>
        /// <param name="outputType">type of the equation</param>
        /// <param name="compilerTempIdentProvider">provider of temporary idents</param>
        private void Init(IIdentManager identManager, IFLDWire outputWire, TypeClass outputType, ICompilerTempIdentProvider compilerTempIdentProvider)
        {
            // A compiler with an ident manager generates code and so needs a provider for
            // temporary idents; a check-only compiler may have neither.
            if (identManager != null && compilerTempIdentProvider == null)
                throw new ArgumentNullException("compilerTempIdentProvider", "must be provided when 'identManager' is not null");
            IdentManager = identManager;
            m_CompilerTempIdentProvider = compilerTempIdentProvider;
            OutputType = outputType;
            m_outputWire = outputWire;

            // UrNode.Init runs before any node is created, and each compiler instance builds a
            // fresh tree from it.
            UrNode.Init();

            if (m_outputWire == null)
                throw new TextLadException("Instruction '" + m_PartName + "' : Pin 'OUT' connection is missing");

            // the root node contains the result and the final storage location, therefore
            m_root = new RootNode(OutputType, m_outputWire.PlusGeneratorWireData().Reference.Operand, this);
            m_insertionPoint = m_root;

            m_InsertionPointStack = new Stack<CalcNode>();
            m_reuseStack = new Stack<IIdent>();
        }

        #endregion Init

        #region Insert

        public void Insert(CalcOps operation)
        {
            switch (operation)
            {
                case CalcOps.Open:
                    AppendParenthesisNode();
                    m_InsertionPointStack.Push(m_insertionPoint);
                    break;

                case CalcOps.Close:
                    {
                        // The stack holds the insertion point saved right after the parenthesis
                        // node was appended, so popping returns to that parenthesis node.
                        m_insertionPoint = m_InsertionPointStack.Pop();

                        //Open paren was created in an OpNode so we don't insert a parentheses
                        if (m_insertionPoint.Parent is UnaryOpNode)
                        {
                            m_insertionPoint = m_insertionPoint.Parent;
                        }
                        //Open paren was created as its own node, so we use we already created the parentheses
                        if (m_insertionPoint.Left != null)
                        {
                            m_insertionPoint = m_insertionPoint.Parent;
                        }
                    }
                    break;

                default:
                    {
                        int currentPrecedence = Precedence(operation);
                        int lastOpPrecedence = 0;
                        bool isHighPrecedence = false;
                        if (m_insertionPoint is OpNode)
                        {
                            lastOpPrecedence = Precedence((m_insertionPoint as OpNode).Op);
                            // A higher precedence than the current operator means the new operator
                            // must bind to the last operand instead of to the whole expression.
                            isHighPrecedence = lastOpPrecedence < currentPrecedence;
                        }

                        OpNode derivedOpNodeToAdd = GetDerivedOpNode(operation);
                        // A unary operator takes the following operand as its child, so it hangs
                        // below the insertion point and becomes the new insertion point.
                        if (derivedOpNodeToAdd is UnaryOpNode)
                        {
                            m_insertionPoint.AppendChild(derivedOpNodeToAdd);
                            m_insertionPoint = derivedOpNodeToAdd;
                            break;
                        }

                        if (m_insertionPoint is OpNode)
                        {
                            if (isHighPrecedence)
                            {
                                // Move down to the last operand so the tighter operator wraps only
                                // that operand, for example the "in2 * in3" in "in1 + in2 * in3".
                                m_insertionPoint = m_insertionPoint.Last;
                            }
                            else if (lastOpPrecedence > currentPrecedence && (m_insertionPoint.Parent is PrecedenceResultNode))
                            {
                                m_insertionPoint = m_insertionPoint.Parent.Parent;
                                // After climbing, if the new operator still binds tighter than the
                                // operator found there, it moves down to that operator's last
                                // operand again.
                                if (currentPrecedence > Precedence((m_insertionPoint as OpNode).Op))
                                {
                                    m_insertionPoint = m_insertionPoint.Last;
                                }
                            }
                        }
                        InsertOpAboveIP(derivedOpNodeToAdd);

                        m_insertionPoint = m_insertionPoint.Parent;

                        //if there are 2 children insert storage above parent - else there are 3 children -> don't need a new storage step
                        if (derivedOpNodeToAdd.Left != null)
                        {
                            InsertStorageAbove();
                        }
                    }
                    break;
            }
        }

        private static int Precedence(CalcOps operation)
        {
            return CalcHelper.Precedence(operation);

        }

        /// <summary>
        /// Adds a PrecedenceResult node below current insertion point and above current parent node
        /// </summary>
        private void InsertStorageAbove()
        {
            PrecedenceResultNode newResultNode = new PrecedenceResultNode(OutputType, this);
            m_insertionPoint.InsertParent(newResultNode);

        }

        public void Insert(IFLDPartConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection", "equation compile connection missing");

            // if the tree is empty and the op node is in 'Storage' form,then we need
            // to used a terminal node to get the read value (otherwise we might move
            // the input value directly into the output)

            CalcNode nodeToInsert = new InputNode(connection, this);
            m_insertionPoint.AppendChild(nodeToInsert);

            // the parent of an input node will be some result or storage node type.
            // Since we cannot have 2 5inputs in a row, they must be separated by at least a operation node (unary or binary)
            // and will add a result node (or unary node)
            // for the operation - we need to make sure future operations get placed after this
            // result node so explicitly set the insertion point to the newly added node
            if (nodeToInsert.Parent is IntermediateResultNode)
            {
                m_insertionPoint = nodeToInsert;
            }
            // we can not have an input node as the direct parent of another input node.
            if (nodeToInsert.Parent is InputNode)
            {
                throw new PlusGeneratorException(@"equation with 2 inputs in succession");
            }
        }

        #endregion Insert

        #region Check

        /// <summary>
        /// Checks the equation but allows the value cardinality to be incremented as an IN
        /// value appears that is larger than the current CV
        /// </summary>
        /// <param name="equation"></param>
        /// <param name="type"></param>
        /// <param name="part"></param>
        /// <param name="cardinality"></param>
        /// <param name="newCardinality"></param>
        /// <param name="newEquation"></param>
        /// <param name="characterRange"></param>
        /// <param name="messageId"></param>
        /// <param name="errorParam"></param>
        /// <returns></returns>
        public bool CheckEquation(string equation, TypeClass type, IFLDPart part, int cardinality, out int newCardinality, out string newEquation, out CharacterRange characterRange, out BlockLogicError messageId, out string[] errorParam)
        {
            characterRange = new CharacterRange(0, 0);
            newEquation = equation;
            errorParam = new string[0];

            var result = CreateCheckTree(equation, type, part, cardinality, out newCardinality, out messageId, out var badToken);
            if (!result)
            {
                if (badToken != null)
                {
                    characterRange = badToken.Pos;
                    // The third error parameter names the next input after the final card, for
                    // messages about inputs that do not exist yet.
                    errorParam = new[] {  badToken.TokenString ,  type.ToString(), string.Format("IN{0}", newCardinality+1)};
                }

                FilterMessage(ref messageId);
            }

            return result;
        }

        public bool CheckEquation(string equation, TypeClass type, int cardinality, out CharacterRange characterRange, out BlockLogicError messageId, out string[] errorParam, IFLDCalcPart calcPart = null)
        {
            characterRange = new CharacterRange(0, 0);
            errorParam = new string[0];
            var result = CreateCheckTree(equation, type, calcPart, ref cardinality, false, out messageId, out var badToken);
            if (!result)
            {
                if (badToken != null)
                {
                    characterRange = badToken.Pos;
                    errorParam = new[] { badToken.TokenString, type.ToString(), string.Format("IN{0}", cardinality + 1) };
                }

                FilterMessage(ref messageId);
            }
            return result;
        }

        public static bool RenumberEquationInputs(int deletedInputNumber, string equation, out string newEquation)
        {
            newEquation = "";
            EquationLexer lexer = new EquationLexer(equation);
            EquationToken nextToken;
            bool equationChanged = false;

            while ((nextToken = lexer.GetNextToken()) != null)
            {
                string tokenString = nextToken.TokenString;

                //skip the keyword modifiers
                if (tokenString.IndexOf("in", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    string numString = tokenString.Substring(2);
                    int stringInput;
                    try
                    {
                        stringInput = int.Parse(numString);
                        // Returns false when the equation still references the deleted pin,
                        // because that input has no replacement.
                        if (stringInput == deletedInputNumber)
                        {
                            return false;
                        }
                        // Inputs above the deleted pin move down by one. Example: deleting pin 2
                        // turns "in3" into "in2" and leaves "in1" as it is.
                        if (stringInput > deletedInputNumber)
                        {
                            stringInput--;
                            tokenString = tokenString.Substring(0, 2) + stringInput.ToString();
                            equationChanged = true;
                        }
                    }
                    catch (FormatException)
                    {
                        stringInput = 0;
                    }
                }
                // The equation is rebuilt from tokens joined by single spaces, so the original
                // spacing is lost once any input is renumbered.
                newEquation += tokenString + " ";
            }

            // The original text is returned unchanged when no number moved, which keeps the user's
            // formatting.
            if (!equationChanged)
            {
                newEquation = equation;
            }

            return true;
        }

        public static bool RenumberEquationInputs(List<int> deletedPins, string equation, out string newEquation)
        {
            bool result = true;
            newEquation = equation;

            //recompute highest to lowest
            deletedPins.Sort();
            deletedPins.Reverse();

            foreach (int pin in deletedPins)
            {
                result = RenumberEquationInputs(pin, newEquation, out newEquation);
                // The first deletion that hits a referenced input stops the loop; newEquation then
                // holds the result so far, or an empty string from the failing call.
                if (result == false)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// This check mechanism will be replaced with a new parser.The only reason to alter this one is to fix bugfixes
        /// </summary>
        /// <param name="equation"></param>
        /// <param name="SrcType"></param>
        /// <param name="part"></param>
        /// <param name="card"></param>
        /// <param name="newCard"></param>
        /// <param name="messageId"></param>
        /// <param name="badToken"></param>
        /// <returns></returns>
        bool CreateCheckTree(string equation, TypeClass SrcType, IFLDPart part, int card, out int newCard, out BlockLogicError messageId, out EquationToken badToken)
        {
            newCard = card;
            return CreateCheckTreeCheckPinGaps(equation, SrcType, part, ref newCard, true, out messageId, out badToken);
        }
        bool CreateCheckTree(string equation, TypeClass SrcType, IFLDPart part, ref int card, bool cardCanBeIncremented, out BlockLogicError messageId, out EquationToken badToken)
        {
            badToken = null;
            messageId = CheckDatatypeChosen(SrcType);
            if (messageId == BlockLogicError.DatatypeIsUndefined)
            {
                return false;
            }
            // "??" is the placeholder shown for an equation that was never entered and is treated
            // like an empty one.
            if (equation == "??" || string.IsNullOrEmpty(equation))
            {
                messageId = BlockLogicError.NoExpressionSpecified;
                return false;
            }

            EquationLexer lexer = new EquationLexer(equation);
            m_lastTokenType = CalcTokenType.UNDEF;
            m_lastToken = null;

            Stack<EquationToken> openParentheses = new Stack<EquationToken>();

            EquationToken token;
            EquationToken lastToken = null;
            while ((token = lexer.GetNextToken()) != null)
            {
                lastToken = token;
                int newPin;
                TokenToTree(ref messageId, openParentheses, token, SrcType, part, ref card, cardCanBeIncremented, out newPin);

                if (messageId != BlockLogicError.NoError)
                {
                    badToken = token;
                    return false;
                }
            }

            // now that we've processed everything, check the parentheses
            if (openParentheses.Count > 0)
            {
                badToken = openParentheses.Pop();
                messageId = BlockLogicError.NotAllParenthesesCanBeClosed;
                return false;
            }

            // An expression ending in a unary or binary operator is missing its last operand.
            if (m_lastTokenType == CalcTokenType.UNARY || m_lastTokenType == CalcTokenType.BINARY)
            {
                badToken = lastToken;
                messageId = BlockLogicError.ExprCannotEndWithOperator;
                return false;
            }

            return true;
        }

        bool CreateCheckTreeCheckPinGaps(string equation, TypeClass SrcType, IFLDPart part, ref int card, bool cardCanBeIncremented, out BlockLogicError messageId, out EquationToken badToken)
        {
            badToken = null;
            BlockLogicError lastMessageId = BlockLogicError.NoError;
            messageId = CheckDatatypeChosen(SrcType);
            if (messageId == BlockLogicError.DatatypeIsUndefined)
            {
                return false;
            }
            if (equation == "??" || string.IsNullOrEmpty(equation))
            {
                messageId = BlockLogicError.NoExpressionSpecified;
                return false;
            }

            List<int> GeneratedPinNumbers = new List<int>();

            int oldCard = card;
            EquationLexer lexer = new EquationLexer(equation);
            m_lastTokenType = CalcTokenType.UNDEF;
            m_lastToken = null;
            EquationToken token;
            EquationToken lastToken = null;

            Stack<EquationToken> openParentheses = new Stack<EquationToken>();

            while ((token = lexer.GetNextToken()) != null)
            {
                lastToken = token;
                TokenToTree(ref messageId, openParentheses, token, SrcType, part, ref card, cardCanBeIncremented, out var newPin);

                if (newPin > 0)
                {
                    GeneratedPinNumbers.Add(newPin);
                }

                if (messageId != BlockLogicError.NoError)
                {
                    if (badToken == null)
                    {
                        badToken = token;
                        lastMessageId = messageId;
                    }
                    if (!cardCanBeIncremented)
                    {
                        return false;
                    }

                    //another message id appeared so abort the loop
                    if (lastMessageId != BlockLogicError.CalcInputNumberOutOfBounds)
                    {
                        return false;
                    }
                }
            }

            // now that we've processed everything, check the parentheses if the parsing was succesful
            if (lastMessageId != BlockLogicError.NoError)
            {
                // The card is only repaired when the sole error was an out-of-range input and at
                // least one new pin was seen; any other error is final.
                if (GeneratedPinNumbers.Count == 0 || lastMessageId != BlockLogicError.CalcInputNumberOutOfBounds)
                {
                    return false;
                }

                // add and order the cardinalities that were actually used
                GeneratedPinNumbers.Add(oldCard);
                GeneratedPinNumbers.Sort();

                // if we are creating red context the card can be incremented
                int firstGap = 0;
                foreach (int number in GeneratedPinNumbers)
                {
                    // The first gap is where a number exceeds its predecessor by more than one.
                    // Example: used pins {2,3,5} plus old card 1 sort to 1,2,3,5; the walk stops
                    // at 5 and the card becomes 3.
                    if (firstGap > 0 && number > firstGap + 1)
                    {
                        break;
                    }
                    firstGap = number;
                }

                // if we are creating red context the card can be incremented
                card = firstGap;

                // redo the loop with the determined card fix up
                return CreateCheckTree(equation, SrcType, part, ref card, cardCanBeIncremented, out messageId, out badToken);
            }

            if (openParentheses.Count > 0)
            {
                badToken = openParentheses.Pop();
                messageId = BlockLogicError.NotAllParenthesesCanBeClosed;
                return false;
            }

            if (m_lastTokenType == CalcTokenType.UNARY || m_lastTokenType == CalcTokenType.BINARY)
            {
                badToken = lastToken;
                messageId = BlockLogicError.ExprCannotEndWithOperator;
                return false;
            }

            return true;
        }

        /// <summary>
        /// This method checks a token and inserts it into the calc tree
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="openParentheses"></param>
        /// <param name="token"></param>
        /// <param name="SrcType"></param>
        /// <param name="part"></param>
        /// <param name="card"></param>
        /// <param name="cardCanBeIncremented"></param>
        /// <param name="newPin"></param>
        internal void TokenToTree(ref BlockLogicError messageId, Stack<EquationToken> openParentheses, EquationToken token, TypeClass SrcType, IFLDPart part, ref int card, bool cardCanBeIncremented, out int newPin)
        {
            if (token == null)
                throw new ArgumentNullException("token");
            newPin = 0;

            CalcOps? calcOp = null;

            string tokenstr = token.TokenString.ToLowerInvariant();

            switch (tokenstr)
            {
                //---------------------------------------------
                // parantheses

                case "(":
                    calcOp = CalcOps.Open;
                    openParentheses.Push(token);

                    if (m_lastTokenType == CalcTokenType.CLOSE)
                    {
                        messageId = BlockLogicError.OperatorMissing_FirstOpen;
                    }
                    else if (m_lastTokenType == CalcTokenType.INPUT)
                    {
                        messageId = BlockLogicError.OperatorMissing_BetweenOpenAndIn;
                    }

                    m_lastTokenType = CalcTokenType.OPEN;
                    m_lastToken = tokenstr;
                    break;

                case ")":
                    calcOp = CalcOps.Close;
                    // A close without a matching open is still recorded as CLOSE before the error
                    // is set, so later tokens are checked against it.
                    EquationToken openToken = (openParentheses.Count > 0) ? openParentheses.Pop() : null;

                    // "()" is empty; it is reported like an expression that ends in an operator.
                    if(m_lastTokenType == CalcTokenType.OPEN)
                    {
                        messageId = BlockLogicError.ExprCannotEndWithOperator;
                        break;
                    }

                    m_lastTokenType = CalcTokenType.CLOSE;
                    m_lastToken = tokenstr;
                    if (openToken == null)
                    {
                        messageId = BlockLogicError.MissingOpenParenthesis;
                    }
                    break;
                //-----------------------------------------------
                // binary operations (integers only)
                case "mod":
                    calcOp = CalcOps.Mod;
                    messageId = CheckAnyInteger(SrcType, tokenstr);
                    break;

                //------------------------------------------------
                // binary operations (ordered)
                case "/":
                    calcOp = CalcOps.Div;
                    messageId = CheckAnyOrdered(SrcType, tokenstr);
                    break;

                case "*":
                    calcOp = CalcOps.Mul;
                    messageId = CheckAnyOrdered(SrcType, tokenstr);
                    break;

                case "+":
                    calcOp = CalcOps.Add;
                    messageId = CheckAnyOrdered(SrcType, tokenstr);
                    break;

                // "--" is rejected outright rather than read as a double negation.
                case "--":
                    messageId = BlockLogicError.OperatorOrOperandOutsideAllowedTypeRange;
                    break;

                // the minus token could be neg or sub - unary vs binary - so need special handling
                case "-":
                    // A minus is a subtraction only after an operand (an input or a closing
                    // parenthesis); at the start, after '(' or after another operator it is a
                    // negation.
                    if (MinusMeansNegation())
                    {
                        calcOp = CalcOps.Neg;
                        messageId = CheckAnyNonUnorderedUnsigned(SrcType, tokenstr);
                    }
                    else
                    {
                        calcOp = CalcOps.Sub;
                        messageId = CheckAnyOrdered(SrcType, tokenstr);
                    }
                    break;

                //--------------------------------------------------------
                //unary operations (real only)

                case "frac":
                    calcOp = CalcOps.Frac;
                    messageId = CheckAnyReal(SrcType, tokenstr);
                    break;

                case "trunc":
                    calcOp = CalcOps.Trunc;
                    messageId = CheckAnyReal(SrcType, tokenstr);
                    break;

                case "round":
                    calcOp = CalcOps.Round;
                    messageId = CheckAnyReal(SrcType, tokenstr);
                    break;

                case "floor":
                    calcOp = CalcOps.Floor;
                    messageId = CheckAnyReal(SrcType, tokenstr);
                    break;

                case "ceil":
                    calcOp = CalcOps.Ceil;
                    messageId = CheckAnyReal(SrcType, tokenstr);
                    break;

                case "exp":
                    calcOp = CalcOps.Exp;
                    messageId = CheckAnyReal(SrcType, tokenstr);
                    break;

                //--------------------------------------------------------
                //unary operations (non-unordered signed types)

                case "neg":
                    calcOp = CalcOps.Neg;
                    messageId = CheckAnyNonUnorderedUnsigned(SrcType, tokenstr);
                    break;

                case "acos":
                    calcOp = CalcOps.Acos;
                    messageId = CheckAnyReal(SrcType, tokenstr);
                    break;

                case "atan":
                    calcOp = CalcOps.Atan;
                    messageId = CheckAnyReal(SrcType, tokenstr);
                    break;

                case "asin":
                    calcOp = CalcOps.Asin;
                    messageId = CheckAnyReal(SrcType, tokenstr);
                    break;

                case "sin":
                    calcOp = CalcOps.Sin;
                    messageId = CheckAnyReal(SrcType, tokenstr);
                    break;

                case "cos":
                    calcOp = CalcOps.Cos;
                    messageId = CheckAnyReal(SrcType, tokenstr);
                    break;

                case "tan":
                    calcOp = CalcOps.Tan;
                    messageId = CheckAnyReal(SrcType, tokenstr);
                    break;

                case "sqrt":
                    calcOp = CalcOps.Sqrt;
                    messageId = CheckAnyReal(SrcType, tokenstr);
                    break;

                case "sqr":
                    calcOp = CalcOps.Sqr;
                    messageId = CheckAnyReal(SrcType, tokenstr);
                    break;

                //--------------------------------------------------------
                // binary operation real

                case "**":
                    calcOp = CalcOps.Expt;
                    messageId = CheckAnyReal(SrcType, tokenstr);
                    break;

                //--------------------------------------------------------
                // unary operation real

                case "ln":
                    calcOp = CalcOps.Ln;
                    messageId = CheckAnyReal(SrcType, tokenstr);
                    break;

                //--------------------------------------------------------
                // unary operations (unsigned and real)
                case "abs":
                    calcOp = CalcOps.Abs;
                    messageId = CheckAnyNonUnorderedUnsigned(SrcType, tokenstr);
                    break;

                //--------------------------------------------------------
                // binary operations (Unordered)

                case "and":
                case "&":
                    calcOp = CalcOps.And;
                    messageId = CheckAnyUnordered(SrcType, tokenstr);
                    break;

                case "or":
                    calcOp = CalcOps.Or;
                    messageId = CheckAnyUnordered(SrcType, tokenstr);
                    break;

                case "xor":
                    calcOp = CalcOps.Xor;
                    messageId = CheckAnyUnordered(SrcType, tokenstr);
                    break;

                //--------------------------------------------------------
                // unary operations Nonreal
                case "not":
                case "inv":
                    calcOp = CalcOps.Inv;
                    messageId = CheckAnyNonReal(SrcType, tokenstr);
                    break;

                case "swap":
                    calcOp = CalcOps.Swap;
                    {
                        messageId = CheckAnyUnordered(SrcType, tokenstr);
                        // Swap is allowed for unordered types except BOOL.
                        if (SrcType == TypeClass.BOOL)
                        {
                            messageId = BlockLogicError.OperatorOrOperandOutsideAllowedTypeRange;
                        }
                    }
                    break;

                //--------------------------------------------------------
                // the default case is for the 'Inx' input identifiers
                // and unrecognized tokens
                default:
                    // check for input tokens
                    if (tokenstr.StartsWith("in", StringComparison.Ordinal) && tokenstr.Length > 2)
                    {
                        // make sure there is a digit following the "in"
                        string numString = tokenstr.Substring(2);

                        try
                        {
                            if (m_lastTokenType == CalcTokenType.INPUT)
                            {
                                messageId = BlockLogicError.OperatorMissing_BetweenInIn;
                                break;
                            }
                            if (m_lastTokenType == CalcTokenType.CLOSE)
                            {
                                messageId = BlockLogicError.OperatorMissing_FirstClose;
                                break;
                            }
                            //An Input token should come only after an Open token or after an operator token, so if m_lastTokenType is not Open and it is not after an unary minus => it is a Close token or Unary token so an error should be raised
                            if (m_lastTokenType == CalcTokenType.UNARY && m_lastToken != "-")
                            {
                                messageId = BlockLogicError.ParenthesisMissing_AfterUnaryOp;
                                break;
                            }
                            //An Input token only in: IN<number>. It should have no spaces in it
                            if (string.IsNullOrEmpty(numString))
                            {
                                messageId = BlockLogicError.ExprContainsUnrecognizedToken;
                                break;
                            }
                            // the value should be an unsigned integer
                            int stringInput = int.Parse(numString);

                            //case where we generate a new pin
                            if (cardCanBeIncremented && stringInput > card)
                            {
                                newPin = stringInput;
                                m_lastTokenType = CalcTokenType.INPUT;
                                m_lastToken = tokenstr;
                            }

                            // Only the next consecutive input grows the card. Example: with card
                            // 2, "in3" raises it to 3, while "in5" stays out of bounds.
                            if (cardCanBeIncremented && stringInput == (card + 1))
                            {
                                card += 1;

                            }
                            // Inputs are 1-based, so "in0" is always out of bounds.
                            if (stringInput > card || stringInput == 0)
                            {
                                messageId = BlockLogicError.CalcInputNumberOutOfBounds;
                                break;
                            }
                            m_lastTokenType = CalcTokenType.INPUT;
                            m_lastToken = tokenstr;

                            if (part != null)
                            {
                                // The error stays set unless the part really has a connection for
                                // this numbered pin, so a missing pin counts as out of bounds.
                                messageId = BlockLogicError.CalcInputNumberOutOfBounds;
                                // get and insert the connection 
                                PinID inputPinId = new NumberedPinID(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.In, stringInput);
                                part.AccessHelper.TryGetConnection((IFLDPartConnectionInternalUId)inputPinId, out var con);
                                if (con != null)
                                {
                                    Insert(con);
                                    messageId = BlockLogicError.NoError;
                                }
                            }
                        }
                        catch (FormatException)
                        {
                            messageId = BlockLogicError.ExprContainsUnrecognizedToken;
                        }
                        catch (OverflowException)
                        {
                            messageId = BlockLogicError.CalcInputNumberOutOfBounds;
                        }
                    }
                    // token not recognized
                    else if (!String.IsNullOrEmpty(tokenstr))
                    {
                        HandleUnrecognizedToken(token, SrcType, out messageId, out m_lastToken, out m_lastTokenType);
                    }

                    break;
            }

            //---------------------------------------------------
            // now insert the token
            if (calcOp != null && part != null)
            {
                if (messageId == BlockLogicError.NoError)
                {
                    // the token was an "operation" (generic operator) then insert an
                    // operator node - if there were no parsing errors
                    this.Insert(calcOp.Value);
                }
            }

            if (calcOp != null)
            {
                //not allowed conditions:
                CalcOps op = calcOp.Value;
                // Two unary or two binary operators in a row, or a unary followed by a binary,
                // means an operand is missing between them.
                if ((m_lastTokenType == GetOperatorType(op) && (m_lastTokenType == CalcTokenType.UNARY || m_lastTokenType == CalcTokenType.BINARY))
                    || (m_lastTokenType == CalcTokenType.UNARY && GetOperatorType(op) == CalcTokenType.BINARY))
                {
                    messageId = BlockLogicError.OperandMissing_BetweenOperators;
                }
                else if (m_lastTokenType == CalcTokenType.INPUT && GetOperatorType(op) == CalcTokenType.UNARY)
                {
                    messageId = BlockLogicError.OperatorMissing_BetweenInOp;
                }
                else if (m_lastTokenType == CalcTokenType.UNDEF && GetOperatorType(op) == CalcTokenType.BINARY)
                {
                    messageId = BlockLogicError.ExprCannotEndWithOperator;
                }

                // This runs even after an error, so the token history always reflects the last
                // operator seen; CreateCheckTree relies on it to reject a trailing operator.
                m_lastTokenType = GetOperatorType(op);
                m_lastToken = tokenstr;
            }
        }


        /// <summary>
        /// Ugly heuristics to determine if a '-' token is an unary minus or a binary subtract
        /// </summary>
        /// <returns></returns>
        private bool MinusMeansNegation()
        {
            if (m_lastTokenType == CalcTokenType.INPUT)
            {
                return false;
            }

            if (m_lastTokenType == CalcTokenType.CLOSE)
            {
                return false;
            }

            return true;
        }

        #endregion Check

        #region Gen

        /// <summary>
        /// Generate PLC code
        /// </summary>
        /// <param name="frag">translation unit to use for code</param>
        public bool GenerateEquation(IFLDPlusFragment frag, string strEquation, IFLDPart part, int card, ICalcCompilerDebugInfo debugInfo, out BlockLogicError messageId)
        {
            if (frag == null)
                throw new ArgumentNullException("frag");

            if (strEquation == null)
                throw new ArgumentNullException("strEquation");
            m_equation = strEquation;

            int newCardinality;

            // The equation is checked again before generating; this check also builds the tree,
            // because the part is passed.
            if (CreateCheckTree(m_equation, part.SrcType, part, card, out newCardinality, out messageId, out var badToken))
            {
                IFLDPartConnection outputConnection = part.AccessHelper.GetConnection(PinNames.Out);

                return this.Gen(frag, outputConnection, debugInfo);
            }

            return false;
        }

        public bool Gen(IFLDPlusFragment frag, IFLDPartConnection con, ICalcCompilerDebugInfo debugInfo)
        {
            if (frag == null)
                throw new ArgumentNullException("frag");

            if (con == null)
                throw new ArgumentNullException("con");

            // The tree is reduced before code generation, which affects how many storage slots are
            // needed.
            m_root.ReduceTree();

            m_root.LastStatement = m_root.Generate(frag, con, debugInfo);

            // Temporary natives are released after the last generated statement so they can be
            // used by later code.
            m_CompilerTempIdentProvider.FreeUsedNatives(m_root.LastStatement);

            // A null last statement means generation failed.
            return m_root.LastStatement != null;
        }

        #endregion Gen

        #region Hooks

        /// <summary>
        /// Only real types can use this operation
        /// </summary>
        /// <param name="type"></param>
        /// <param name="token">the token that is being checked</param>
        /// <returns></returns>
        protected virtual BlockLogicError CheckAnyReal(TypeClass type, string token)
        {
            BlockLogicError LogicRelError = BlockLogicError.NoError;
            switch (type)
            {
                case TypeClass.REAL:
                case TypeClass.LREAL:
                // UNDEF passes every type check so an equation can be checked before a data type
                // is chosen.
                case TypeClass.UNDEF:
                    break;
                default:
                    LogicRelError = BlockLogicError.OperatorOrOperandOutsideAllowedTypeRange;
                    break;
            }

            return LogicRelError;
        }

        /// <summary>
        /// Real types cannot use this operation
        /// </summary>
        /// <param name="type"></param>
        /// <param name="token">the token that is being checked</param>
        /// <returns></returns>
        protected virtual BlockLogicError CheckAnyNonReal(TypeClass type, string token)
        {
            BlockLogicError LogicRelError = BlockLogicError.NoError;
            switch (type)
            {
                case TypeClass.REAL:
                case TypeClass.LREAL:
                    {
                        // The switch reaches this only for REAL and LREAL, so the UNDEF test never
                        // changes the result here.
                        if (type != TypeClass.UNDEF)
                            LogicRelError = BlockLogicError.OperatorOrOperandOutsideAllowedTypeRange;
                    }
                    break;
            }
            return LogicRelError;
        }

        /// <summary>
        /// Only unordered types can use this operation
        /// </summary>
        /// <param name="type"></param>
        /// <param name="token">the token that is being checked</param>
        /// <returns></returns>
        protected virtual BlockLogicError CheckAnyUnordered(TypeClass type, string token)
        {
            BlockLogicError LogicRelError = BlockLogicError.NoError;
            {
                if (!IdentInfo.IsUnorderedType(type))
                {
                    if (type != TypeClass.UNDEF)
                        LogicRelError = BlockLogicError.OperatorOrOperandOutsideAllowedTypeRange;
                }
            }
            return LogicRelError;
        }

        /// <summary>
        /// Only ordered types can use this operation
        /// </summary>
        /// <param name="type"></param>
        /// <param name="token">the token that is being checked</param>
        /// <returns></returns>
        protected virtual BlockLogicError CheckAnyOrdered(TypeClass type, string token)
        {
            BlockLogicError LogicRelError = BlockLogicError.NoError;
            if (IdentInfo.IsUnorderedType(type))
            {
                if (type != TypeClass.UNDEF)
                    LogicRelError = BlockLogicError.OperatorOrOperandOutsideAllowedTypeRange;
            }
            return LogicRelError;
        }

        /// <summary>
        /// Unordered and unsigned types cannot use this operation
        /// </summary>
        /// <param name="type"></param>
        /// <param name="token">the token that is being checked</param>
        /// <returns></returns>
        protected virtual BlockLogicError CheckAnyNonUnorderedUnsigned(TypeClass type, string token)
        {
            BlockLogicError LogicRelError = BlockLogicError.NoError;
            if (IdentInfo.IsUnorderedType(type) || IdentInfo.IsUnsignedType(type))
            {
                if (type != TypeClass.UNDEF)
                    LogicRelError = BlockLogicError.OperatorOrOperandOutsideAllowedTypeRange;
            }
            return LogicRelError;
        }

        /// <summary>
        /// Only Integer types can use this operation
        /// </summary>
        /// <param name="type"></param>
        /// <param name="token">the token that is being checked</param>
        /// <returns></returns>
        protected virtual BlockLogicError CheckAnyInteger(TypeClass type, string token)
        {
            BlockLogicError LogicRelError = BlockLogicError.NoError;
            // Both signed and unsigned integers allow this operation; real and unordered types do
            // not.
            if (!IdentInfo.IsIntType(type) && !IdentInfo.IsUnsignedType(type) && type != TypeClass.UNDEF)
            {
                LogicRelError = BlockLogicError.OperatorOrOperandOutsideAllowedTypeRange;
            }
            return LogicRelError;
        }

        protected virtual BlockLogicError CheckDatatypeChosen(TypeClass type)
        {
            // Only NONE counts as no data type chosen; UNDEF is allowed to continue.
            if (type == TypeClass.NONE)
                return BlockLogicError.DatatypeIsUndefined;

            return BlockLogicError.NoError;
        }

        protected virtual void FilterMessage(ref BlockLogicError messageId)
        {
            //do nothing in base class
        }

        /// <summary>
        /// To be overridden by derived classes for handling additional tokens.
        /// </summary>
        /// <param name="token">The token that could not be recognized.</param>
        /// <param name="type">The source datatype of the equation.</param>
        /// <param name="messageId">Set to an MC7+ compiler error, or NoError</param>
        /// <param name="tokenString">new lowercase token string</param>
        /// <param name="tokenType">The new token type.</param>
        protected virtual void HandleUnrecognizedToken(EquationToken token, TypeClass type, out BlockLogicError messageId, out string tokenString, out CalcTokenType tokenType)
        {
            string tokenstr = token.TokenString.ToLowerInvariant();
            messageId = BlockLogicError.ExprContainsUnrecognizedToken;
            // INVALID as the last token type means the next token is not compared against a valid
            // operand or operator.
            tokenType = CalcTokenType.INVALID;
            tokenString = tokenstr;
        }

        #endregion Hooks

        #region Node Factory

        private ParenthesisResultNode NextParenthesisNode()
        {
            return new ParenthesisResultNode(OutputType, this);
        }

        private OpNode GetDerivedOpNode(CalcOps op)
        {
            // Open, Close and unknown operations give no node, so callers pass only unary or
            // binary operations.
            switch (GetOperatorType(op))
            {
                case CalcTokenType.BINARY:
                    return new BinaryOpNode(op, this);

                case CalcTokenType.UNARY:
                    // Inversion uses its own node type; all other unary operations share
                    // UnaryOpNode.
                    if (op == CalcOps.Inv)
                        return new InvOpNode(op, this);
                    else
                        return new UnaryOpNode(op, this);
            }
            return null;
        }
        private static CalcTokenType GetOperatorType(CalcOps op)
        {
            switch (op)
            {
                // binary operators
                case CalcOps.Add:
                case CalcOps.Sub:
                case CalcOps.Mul:
                case CalcOps.Div:
                case CalcOps.Mod:
                case CalcOps.Expt:
                case CalcOps.And:
                case CalcOps.Or:
                case CalcOps.Xor:
                    return CalcTokenType.BINARY;

                // unary operators
                case CalcOps.Sin:
                case CalcOps.Cos:
                case CalcOps.Tan:
                case CalcOps.Asin:
                case CalcOps.Acos:
                case CalcOps.Atan:
                case CalcOps.Ln:
                case CalcOps.Exp:
                case CalcOps.Frac:
                case CalcOps.Trunc:
                case CalcOps.Round:
                case CalcOps.Ceil:
                case CalcOps.Floor:
                case CalcOps.Swap:
                case CalcOps.Inv:
                case CalcOps.Sqr:
                case CalcOps.Sqrt:
                case CalcOps.Neg:
                case CalcOps.Abs:
                    return CalcTokenType.UNARY;

                //parenthesis
                case CalcOps.Open:
                    return CalcTokenType.OPEN;

                case CalcOps.Close:
                    return CalcTokenType.CLOSE;


                default:
                    break;
            }
            return CalcTokenType.UNDEF;
        }

        private CalcNode AppendParenthesisNode()
        {
            CalcNode NodeToInsert = NextParenthesisNode();
            m_insertionPoint.AppendChild(NodeToInsert);

            m_insertionPoint = NodeToInsert;

            RootNode Root = (NodeToInsert as IntermediateResultNode).Root as RootNode;

            return NodeToInsert;
        }

        #endregion Node Factory

        #region utility methods

        /// <summary>
        /// Add an unused storage location back onto the potential
        /// storage list for later use
        /// </summary>
        /// <param name="slot">storage location to return to list</param>
        public void ReuseStorageSlot(IIdent slot)
        {
            m_reuseStack.Push(slot);
        }

        /// <summary>
        /// Insert a binary operator node below the current insertion point
        /// </summary>
        /// <param name="NodeToAdd"></param>
        public void InsertOpBelowIP(CalcNode NodeToAdd)
        {
            m_insertionPoint.AppendChild(NodeToAdd);
        }

        /// <summary>
        /// Inserts an operation node above the current insertion point
        /// </summary>
        /// <param name="NodeToAdd"></param>
        public void InsertOpAboveIP(CalcNode NodeToAdd)
        {
            m_insertionPoint.InsertParent(NodeToAdd);

            // The new operator node takes the former insertion point as both its first and last
            // child until a second operand is added.
            NodeToAdd.First = m_insertionPoint;
            NodeToAdd.Last = m_insertionPoint;
        }

        /// <summary>
        /// returns an unused storage slot, for holding intermediate equation results.
        /// </summary>
        public IIdent NextStorageSlot()
        {
            IIdent slot = null;
            // Freed slots are reused first, in last-in first-out order, to keep the number of
            // temporaries small.
            if (m_reuseStack.Count > 0)
            {
                slot = m_reuseStack.Pop();
            }
            else
            {
                slot = m_CompilerTempIdentProvider.GetNativeIdent(OutputType);
                // A newly created native is registered on the output net so it can be freed after
                // generation.
                m_outputWire.Net.TempIdentContainer.CompilerNatives.Add(slot as INativeIdent);
            }

            return slot;
        }

        #endregion utility methods
    }
}
