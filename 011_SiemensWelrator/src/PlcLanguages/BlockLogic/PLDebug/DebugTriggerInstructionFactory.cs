using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Condition = Siemens.Welrator.PlcLanguages.PLInterface.Condition;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// Creates the MC7 plus statements for debug triggers.
    /// </summary>
    internal sealed class DebugTriggerInstructionFactory : IDebugTriggerInstructionFactory
    {
        #region Constructor

        /// <summary>
        /// Creates an instance of the DebugTriggerInstructionFactory
        /// </summary>
        /// <param name="isBBoolSupported">Tells if BBOOL is supported (false = Byte)</param>
        /// <param name="statementFactory">Is used to create statements</param>
        /// <param name="identManager">Is used to create idents.</param>
        internal DebugTriggerInstructionFactory(
            bool isBBoolSupported,
            IPlusStatementFactory statementFactory,
            IIdentManager identManager)
        {
            if (statementFactory == null)
            {
                throw new ArgumentNullException("statementFactory");
            }
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            m_IsBBoolSupported = isBBoolSupported;
            m_StatementFactory = statementFactory;
            m_IdentManager = identManager;
        }

        #endregion

        #region IDebugTriggerInstructionFactory Members
        #region Create debug trigger for edge

        /// <summary>
        /// creates MC7 plus statements for edge detection (rising and falling) 
        /// </summary>
        /// <param name="tag">tag</param>
        /// <param name="rising">rising (true) or falling (false) edge</param>
        /// <param name="triggerGlobalBytes">Out: number of bytes used for trigger. ATTENTION: WITH ALIGNMENT GAPS  
        ///                                                                        
        ///                           Because we have to generate symbols 
        ///                           for the debugger too, and since we have to handle 
        ///                           alignment gaps in the code generator, 
        ///                           we must create the global DB here. 
        ///                           The debugger needs that DB for editing 
        ///                           variables on the programming device  
        ///                   
        /// </param>
        /// <returns>List of statements or null if trigger creation is not possible</returns>
        public IList<IBaseStatement> CreateMC7CodeForEdgeDetection(IIdent tag, bool rising,
                                                                   out uint triggerGlobalBytes)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }
            IIdentManager identManager = m_IdentManager;
            List<IBaseStatement> statementList = new List<IBaseStatement>();

            triggerGlobalBytes = 0;

            // op is a running operand counter shared by every statement built below, so it keeps
            // counting across statements instead of restarting at zero.
            int op = 0;

            ISimaticStorage tagOp = tag as ISimaticStorage;
            // Only boolean tags reached through a global or simple access get an edge trigger; any
            // other tag returns null rather than throwing, so callers must treat null as "trigger
            // not possible". tagOp is used before any null check, so the tag must implement
            // IWelratorStorage.
            if (tagOp.Type.TypeClass != TypeClass.Bool || (!(tag is IGlobalAccess) && !(tag is ISimpleAccess)))
            {
                return (null);
            }

            IPlusStatement plusStatement = m_StatementFactory.CreatePlusStatement();
            if (rising)
            {
                // Byte bools need their own edge opcode, so the choice follows the tag's own
                // storage width and not the factory-wide BBOOL setting.
                plusStatement.Operation = tagOp.IsByteBool ? PlusOperator.S_R_EDGE_BYTEBOOL : PlusOperator.S_R_EDGE;
            }
            else
            {
                plusStatement.Operation = tagOp.IsByteBool ? PlusOperator.S_F_EDGE_BYTEBOOL : PlusOperator.S_F_EDGE;
            }
            plusStatement.SetOperand(0, op++, tag);
            statementList.Add(plusStatement);

            // generate temp indirect pointer to be able to read/write bit1        
            // L    P##G_PTR 
            // LAR1 

            INativeIdent ptrDeclId = identManager.IdentFactory.CreateNativeIdent(Location.P, OperandScope.Global, 0);

            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.POINTER;
            plusStatement.Write = true;
            // The pointer constant 1 matches the single global byte counted into
            // triggerGlobalBytes below, which holds the edge flag that the indirect access reads
            // and writes.
            plusStatement.SetOperand(0, op++, CreateConst(identManager, TypeClass.Pointer, 1));
            plusStatement.SetOperand(1, op++, ptrDeclId);
            plusStatement.SetOperand(2, op++, CreateConst(identManager, TypeClass.Word, 0)); //additional) {
            // Operands 2 to 4 follow the fixed POINTER layout used in every trigger of this
            // factory (word 0, width byte 5, dword 0); the same pattern is repeated in each of
            // them, so a change to one should be made to all.
            plusStatement.SetOperand(3, op++, CreateConst(identManager, TypeClass.Byte, 5)); // additional params: indirectWidth
            plusStatement.SetOperand(4, op++, CreateConst(identManager, TypeClass.DWord, 0)); // additional params: blockRegisterNage

            statementList.Add(plusStatement);

            // Exactly one global byte is reported back here; the caller sizes the debugger's
            // global DB from this value, so it has to match the pointer constant above.
            triggerGlobalBytes += 1;

            // generate load&transfer
            // L     T#S5            //Timer value (i.e. = plc.debuggerData().minimumCodeStateTime.msec()/10)
            // SPA   _LFL            //Jump over trigger debug code
            // L     #TAG            //Load Tag
            // T     P##G_PTR        //Save Value to temp indirect pointer and the next state in back edge
            // F_TAG:
            plusStatement = m_StatementFactory.CreatePlusStatement();
            // This choice follows the factory-wide BBOOL support flag, not the tag itself, because
            // the backing storage lives in the global DB.
            plusStatement.Operation = m_IsBBoolSupported ? PlusOperator.DB_VAR_BB : PlusOperator.DB_VAR_SIMPLE;
            // generate indirect
            INativeIndirect indir;
            indir = identManager.IdentFactory.CreateNativeIndirect(ptrDeclId.RefId, // incoming AccessId
                                                                   0, // subAddress
                                                                   true, // incoming pointer is "var-addr"
                                                                   true, // allocate operand in global range
                                                                   ParentSpecificStatement.Unknown);
            plusStatement.SetOperand(0, op++, indir);
            // The pointer and the indirect are both released on this statement, so no statement
            // after it may use either one.
            plusStatement.AddEndLifetime(ptrDeclId);
            plusStatement.AddEndLifetime(indir);
            statementList.Add(plusStatement);

            // added: add label
            // generate "label"
            // NOP  0
            plusStatement = m_StatementFactory.CreatePlusStatement();
            // Every trigger ends with STAT_END, which acts as the label that conditional exits
            // jump to; without it the trigger sequence has no end point.
            plusStatement.Operation = PlusOperator.STAT_END;
            statementList.Add(plusStatement);

            return (statementList);
        }
        #endregion


        #region Create debug trigger for rising or falling edge of a signal

        /// <summary>
        /// creates MC7 plus statements for rising or falling edge detection (e.g. Q0.1 changes from 0 to 1. Q0.1 is rising.)
        /// </summary>
        /// <param name="tag">tag</param>
        /// <param name="value">Type must be same as type of tag.</param>
        /// <param name="rising">rising (true) or falling (false) edge</param>
        /// <param name="triggerGlobalBytes">Out: number of bytes used for trigger. ATTENTION: WITH ALIGNMENT GAPS
        /// <see cref="CreateMC7CodeForEdgeDetection"/>
        /// </param>
        /// <returns>List of statements or null if trigger creation is not possible</returns>
        public IList<IBaseStatement> CreateMC7CodeForRisingOrFallingSignal(IIdent tag, IIdent value, bool rising,
                                                                           out uint triggerGlobalBytes)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            IIdentManager identManager = m_IdentManager;

            List<IBaseStatement> statementList = new List<IBaseStatement>();

            triggerGlobalBytes = 0;

            int op = 0;

            IOperand tagOp = tag as IOperand;
            IConstant valueOp = value as IConstant;

            // A constant value is required here: a non-constant value returns null. Types must
            // match exactly, or the method returns null.
            if (valueOp == null
                || tagOp.Type.TypeClass != valueOp.Type.TypeClass
                || (!(tag is IGlobalAccess) && !(tag is ISimpleAccess)))
            {
                return (null);
            }

            // GETBIT
            // This instruction for reading a bit is a little non-standard: it doesn't set the CC_condition bit, but instead sets the accumulator bit 1.
            // Also it requires one bit to be free in the L stack.
            // The rule is: ACCU-Byte 2, Bit 1 is cleared when the condition is false, and is set when the condition is true. The entire accu (ACCU1) is 0 in both cases.

            IPlusStatement plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.GETBIT;
            if (rising)
            {
                // GETBIT does not set the condition code; it sets accumulator bit 1, so the edge
                // is detected on that bit rather than on a normal RLO.
                plusStatement.StatementCondition = Condition.RisingEdgeBit1;
            }
            else
            {
                plusStatement.StatementCondition = Condition.FallingEdgeBit1;
            }
            plusStatement.Types = new[] { GetStatementType(tagOp) };
            plusStatement.SetOperand(0, op++, tagOp);
            plusStatement.SetOperand(1, op++, valueOp);
            statementList.Add(plusStatement);

            // generate temp indirect pointer to be able to read/write bit1        
            // L    P##G_PTR 
            // LAR1 

            INativeIdent ptrDeclId = identManager.IdentFactory.CreateNativeIdent(Location.P, OperandScope.Global, 0);

            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.POINTER;
            plusStatement.Write = true;
            plusStatement.SetOperand(0, op++, CreateConst(identManager, TypeClass.Pointer, 1));
            plusStatement.SetOperand(1, op++, ptrDeclId);
            plusStatement.SetOperand(2, op++, CreateConst(identManager, TypeClass.Word, 0)); //additional) {
            plusStatement.SetOperand(3, op++, CreateConst(identManager, TypeClass.Byte, 5)); // additional params: indirectWidth
            plusStatement.SetOperand(4, op++, CreateConst(identManager, TypeClass.DWord, 0)); // additional params: blockRegisterNage

            statementList.Add(plusStatement);

            // generate load&transfer
            // L     T#S5            //Timer value (i.e. = plc.debuggerData().minimumCodeStateTime.msec()/10)
            // SPA   _LFL            //Jump over trigger debug code
            // L     #TAG            //Load Tag
            // T     P##G_PTR        //Save Value to temp indirect pointer and the next state in back edge
            // F_TAG:
            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = m_IsBBoolSupported ? PlusOperator.DB_VAR_BB : PlusOperator.DB_VAR_SIMPLE;
            // One global byte is counted here, as in the edge trigger, to match the pointer
            // constant 1 above.
            triggerGlobalBytes += 1;
            // generate indirect
            INativeIndirect indir;
            indir = identManager.IdentFactory.CreateNativeIndirect(ptrDeclId.RefId, // incoming AccessId
                                                                   0, // subAddress
                                                                   true, // incoming pointer is "var-addr"
                                                                   true, // allocate operand in global range
                                                                   ParentSpecificStatement.Unknown);
            plusStatement.SetOperand(0, op++, indir);
            plusStatement.AddEndLifetime(ptrDeclId);
            plusStatement.AddEndLifetime(indir);
            statementList.Add(plusStatement);

            // added: add label
            // generate "label"
            // NOP  0
            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.STAT_END;
            statementList.Add(plusStatement);

            return (statementList);
        }
        #endregion


        #region Create debug trigger for tag in range


        /// <summary>
        /// Creates the mc7 code to trigger a signal.
        /// </summary>
        /// <param name="tag">tag</param>
        /// <param name="inRange">in range (true) or out of range (false)</param>
        /// <param name="lowerLimit">lower limit</param>
        /// <param name="upperLimit">upper limit</param>
        /// <returns>List of statements or null if trigger creation is not possible</returns>
        public IList<IBaseStatement> CreateMC7CodeTagInRange(
            IIdent tag, IIdent lowerLimit, IIdent upperLimit, bool inRange)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }
            if (lowerLimit == null)
            {
                throw new ArgumentNullException("lowerLimit");
            }
            if (upperLimit == null)
            {
                throw new ArgumentNullException("upperLimit");
            }

            List<IBaseStatement> statementList = new List<IBaseStatement>();
            // op starts at 1 here, unlike the edge triggers, and it is reset to 1 again before the
            // first statement.
            int op = 1;

            IOperand tagOp = tag as IOperand;
            IConstant lowerLimitOp = lowerLimit as IConstant;
            IConstant upperLimitOp = upperLimit as IConstant;

            // Bools are rejected because a range makes no sense for a single bit. Both limits must
            // be constants, or the method returns null.
            if ((tagOp.Type.TypeClass == TypeClass.Bool) ||
                (lowerLimitOp == null) ||
                (upperLimitOp == null) ||
                (!(tag is IGlobalAccess) && !(tag is ISimpleAccess)))
            {
                return (null);
            }

            INativeIdent bitDeclId;

            TypeClass plusType = TypeClass.Undefinded;
            // Char and RReal do not follow the bit-size mapping below; each gets a fixed local
            // temp with its own copy type.
            if (tagOp.Type.TypeClass == TypeClass.Char)
            {
                bitDeclId = m_IdentManager.IdentFactory.CreateNativeIdent(Location.L, OperandScope.Global, 0);
                plusType = TypeClass.DWord;
            }
            else
            {
                if (tagOp.Type.TypeClass == TypeClass.RReal)
                {
                    bitDeclId = m_IdentManager.IdentFactory.CreateNativeIdent(Location.L, OperandScope.Global, 0);
                    plusType = TypeClass.LReal;
                }
                else
                {
                    // The temp width follows the tag's bit size; for example, a 16-bit tag gets a
                    // W temp copied as Word. Any size other than 8, 16, 32 or 64 returns null.
                    switch (tagOp.BitSize)
                    {
                        case 8:
                            bitDeclId = m_IdentManager.IdentFactory.CreateNativeIdent(Location.B, OperandScope.Global, 0);
                            plusType = TypeClass.Byte;
                            break;

                        case 16:
                            bitDeclId = m_IdentManager.IdentFactory.CreateNativeIdent(Location.W, OperandScope.Global, 0);
                            plusType = TypeClass.Word;
                            break;

                        case 32:
                            bitDeclId = m_IdentManager.IdentFactory.CreateNativeIdent(Location.D, OperandScope.Global, 0);
                            plusType = TypeClass.DWord;
                            break;

                        case 64:
                            bitDeclId = m_IdentManager.IdentFactory.CreateNativeIdent(Location.X,
                                                                                      OperandScope.Global, 0);
                            plusType = TypeClass.LReal;
                            break;

                        default:
                            return (null);
                    }
                }
            }
            IPlusStatement plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.COPY;
            plusStatement.Types = new[] { plusType };
            op = 1;
            plusStatement.SetOperand(0, op++, bitDeclId);
            // The tag is copied into a temp first so that both limit comparisons read the same
            // snapshot of the value.
            plusStatement.SetOperand(1, op++, tag);
            statementList.Add(plusStatement);

            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.GETBIT;
            if (inRange)
            {
                // In-range is built as two comparisons, tag >= lower and then tag <= upper;
                // out-of-range uses the edge conditions on bit 1 instead.
                plusStatement.StatementCondition = Condition.ComparisonGreaterOrEquaulThen;
            }
            else
            {
                plusStatement.StatementCondition = Condition.RisingEdgeBit1;
            }
            plusStatement.Types = new[] { GetStatementType(tagOp) };
            plusStatement.SetOperand(0, op++, bitDeclId);
            plusStatement.SetOperand(1, op++, lowerLimit);
            statementList.Add(plusStatement);

            plusStatement = m_StatementFactory.CreatePlusStatement();
            if (inRange)
            {
                plusStatement.Operation = PlusOperator.LESS_OR_EQ;
                plusStatement.StatementCondition = Condition.ComparisonLessOrEqualThen;
            }
            else
            {
                plusStatement.Operation = PlusOperator.NOT_EQG;
                plusStatement.StatementCondition = Condition.FallingEdgeBit1;
            }
            plusStatement.Types = new[] { GetStatementType(tagOp) };
            plusStatement.SetOperand(0, op++, bitDeclId);
            plusStatement.SetOperand(1, op++, upperLimit);
            // The temp ends its lifetime on the last comparison that reads it.
            plusStatement.AddEndLifetime(bitDeclId);
            statementList.Add(plusStatement);

            // added: add label
            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.STAT_END;
            statementList.Add(plusStatement);

            return (statementList);
        }
        #endregion


        #region Create debug trigger for tag Equals Value


        /// <summary>
        /// Creates the mc7 code to trigger a signal.
        /// </summary>
        /// <param name="tag">tag</param>
        /// <param name="value">Type must be same as type of tag.</param>
        /// <param name="negate">negate</param>
        /// <returns>List of statements or null if trigger creation is not possible</returns>
        public IList<IBaseStatement> CreateMC7CodeTagEqualsValue(IIdent tag, IIdent value, bool negate)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            List<IBaseStatement> statementList = new List<IBaseStatement>();
            IPlusStatement plusStatement;
            int op = 1;

            IOperand tagOp = tag as IOperand;
            IConstant valueOp = value as IConstant;

            if ((valueOp == null) ||
                (!(tag is IGlobalAccess) && !(tag is ISimpleAccess)))
            {
                return (null);
            }

            // Value and tag must have exactly the same type class, or the method returns null
            // without generating anything.
            if (valueOp.Type.TypeClass != tagOp.Type.TypeClass)
            {
                return (null);
            }
            
            if (tagOp.Type.TypeClass == TypeClass.Bool)
            {
                // GETBIT == standard or neg. instruction
                plusStatement = m_StatementFactory.CreatePlusStatement();
                // The constant and the negate flag are combined with XOR; for example, value true
                // with negate false gives true, which selects S_F_EDGE. This S_F_EDGE/S_R_EDGE
                // mapping decides whether the trigger fires, so flipping it would invert every
                // bool equality trigger.
                if (valueOp.ConstantValue.BoolValue ^ negate)
                {
                    plusStatement.Operation = PlusOperator.S_F_EDGE;
                }
                else
                {
                    plusStatement.Operation = PlusOperator.S_R_EDGE;
                }
                plusStatement.SetOperand(0, op++, tag);
                statementList.Add(plusStatement);
            }
            else
            {
                plusStatement = m_StatementFactory.CreatePlusStatement();
                plusStatement.Operation = PlusOperator.GETBIT;
                if (negate)
                {
                    plusStatement.StatementCondition = Condition.ComparisonNotEqualThen;
                }
                else
                {
                    plusStatement.StatementCondition = Condition.ComparisonEqualThen;
                }
                plusStatement.Types = new[] { GetStatementType(tagOp) };
                // op is reset to 1 here, which is the value it already holds.
                op = 1;
                plusStatement.SetOperand(0, op++, tag);
                plusStatement.SetOperand(1, op++, value);
                statementList.Add(plusStatement);
            }

            // added:
            // generate "label"
            // NOP  0
            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.STAT_END;
            statementList.Add(plusStatement);

            return (statementList);
        }
        #endregion


        #region Create debug trigger for tag Matches Pattern


        /// <summary>
        /// Creates the mc7 code to trigger a signal.
        /// </summary>
        /// <param name="tag">Tag</param>
        /// <param name="pattern">Must have same bit size as tag</param>
        /// <param name="mask">Must have same bit size as tag</param>
        /// <param name="negate">negate</param>
        /// <returns>List of statements or null if trigger creation is not possible</returns>
        public IList<IBaseStatement> CreateMC7CodeTagMatchesPattern(IIdent tag, IIdent pattern, IIdent mask, bool negate)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }
            if (pattern == null)
            {
                throw new ArgumentNullException("pattern");
            }
            if (mask == null)
            {
                throw new ArgumentNullException("mask");
            }

            List<IBaseStatement> statementList = new List<IBaseStatement>();
            IPlusStatement plusStatement;
            int op = 1;

            IOperand tagOp = tag as IOperand;
            IConstant patternOp = pattern as IConstant;
            IConstant maskOp = mask as IConstant;

            if ((patternOp == null) ||
                (maskOp == null) ||
                (!(tag is IGlobalAccess) && !(tag is ISimpleAccess)))
            {
                return (null);
            }

            if (tagOp.Type.TypeClass == TypeClass.Bool)
            {
                return (null); // makes no sense
            }

            // Check for bitsize
            if ((patternOp.BitSize != tagOp.BitSize) || (maskOp.BitSize != tagOp.BitSize))
            {
                return (null); // not supported
            }

            INativeIdent bitDeclId = null;
            TypeClass plusType = TypeClass.Undefinded;
            switch (tagOp.BitSize)
            {                
                case 8:
                    bitDeclId = m_IdentManager.IdentFactory.CreateNativeIdent(Location.B, OperandScope.Global, 0);
                    plusType = TypeClass.Byte;
                    break;

                case 16:
                    bitDeclId = m_IdentManager.IdentFactory.CreateNativeIdent(Location.W, OperandScope.Global, 0);
                    plusType = TypeClass.Word;
                    break;

                case 32:
                    bitDeclId = m_IdentManager.IdentFactory.CreateNativeIdent(Location.D, OperandScope.Global, 0);
                    plusType = TypeClass.DWord;
                    break;

                case 64:
                    bitDeclId = m_IdentManager.IdentFactory.CreateNativeIdent(Location.X, OperandScope.Global, 0);
                    plusType = TypeClass.LReal;
                    break;

                default:
                    return (null);
            }

            plusStatement = m_StatementFactory.CreatePlusStatement();
            // The tag is first ANDed with the mask into the temp, and the temp is then compared
            // against the pattern. For example, tag 0x5A with mask 0x0F gives 0x0A, which is then
            // tested against the pattern.
            plusStatement.Operation = PlusOperator.ANDW;
            plusStatement.Types = new[] { plusType };
            op = 1;
            plusStatement.SetOperand(0, op++, bitDeclId);
            plusStatement.SetOperand(1, op++, tag);
            plusStatement.SetOperand(2, op++, mask);
            statementList.Add(plusStatement);

            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.GETBIT;
            if (negate)
            {
                plusStatement.StatementCondition = Condition.ComparisonNotEqualThen;
            }
            else
            {
                plusStatement.StatementCondition = Condition.ComparisonEqualThen;
            }
            plusStatement.Types = new[] { plusType };
            plusStatement.SetOperand(0, op++, bitDeclId);
            plusStatement.SetOperand(1, op++, pattern);
            plusStatement.AddEndLifetime(bitDeclId);
            statementList.Add(plusStatement);

            // added:
            // generate "label"
            // NOP  0
            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.STAT_END;
            statementList.Add(plusStatement);

            return (statementList);
        }
        #endregion


        #region Create debug trigger for tag Changed


        /// <summary>
        /// creates MC7 plus statements for a value change comparison
        /// </summary>
        /// <param name="tag">Tag</param>
        /// <param name="triggerGlobalBytes">Out: number of bytes used for trigger. ATTENTION: WITH ALIGNMENT GAPS  
        ///                                                                        
        ///                           Because we have to generate symbols 
        ///                           for the debugger too, and since we have to handle 
        ///                           alignment gaps in the code generator, 
        ///                           we must create the global DB here. 
        ///                           The debugger needs that DB for editing 
        ///                           variables on the programming device  
        ///                   
        /// </param>
        /// <returns>List of statements or null if trigger creation is not possible</returns>
        public IList<IBaseStatement> CreateMC7CodeOnValueChanged(IIdent tag, out uint triggerGlobalBytes)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            // The count is set before the access check, so the out value is 9 even when the method
            // returns null. The 9 bytes of backing storage are sized to hold the backed-up old
            // value.
            triggerGlobalBytes = 9; // 9 bytes global var for old var value backup

            if (!(tag is IGlobalAccess) && !(tag is ISimpleAccess))
            {
                return (null);
            }

            IIdentManager identManager = m_IdentManager;

            List<IBaseStatement> statementList = new List<IBaseStatement>();

            int op = 1;
            // generate temp indirect pointer to be able to read/write bit1        
            // L    P##G_PTR 
            // LAR1 
            INativeIdent ptrDeclId = identManager.IdentFactory.CreateNativeIdent(Location.P, OperandScope.Global, 0);

            IPlusStatement plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.POINTER;
            plusStatement.Write = true;
            // The pointer constant here is the whole 9-byte area, unlike the 1-byte triggers.
            plusStatement.SetOperand(0, op++, CreateConst(identManager, TypeClass.Pointer, triggerGlobalBytes));
            plusStatement.SetOperand(1, op++, ptrDeclId);
            plusStatement.SetOperand(2, op++, CreateConst(identManager, TypeClass.Word, 0)); //additional) {
            plusStatement.SetOperand(3, op++, CreateConst(identManager, TypeClass.Byte, 5)); // additional params: indirectWidth
            plusStatement.SetOperand(4, op++, CreateConst(identManager, TypeClass.DWord, 0)); // additional params: blockRegisterNage

            statementList.Add(plusStatement);


            ///
            /// read old value from global variable storage
            /// 

            plusStatement = m_StatementFactory.CreatePlusStatement();

            // byte bool pointers do not support b#16#1E directly
            // EQ tag BB [ptr + 64]
            // = m2.0
            plusStatement.Operation = m_IsBBoolSupported ? PlusOperator.S_R_EDGE_BYTEBOOL : PlusOperator.S_R_EDGE;

            // generate indirect

            INativeIndirect indir;
            indir = identManager.IdentFactory.CreateNativeIndirect(ptrDeclId.RefId, // incoming AccessId
                                                                   64, // subAddress
                                                                   true, // incoming pointer is "var-addr"
                                                                   true, // allocate operand in global range
                                                                   ParentSpecificStatement.Unknown);
            plusStatement.SetOperand(0, op++, indir);
            statementList.Add(plusStatement);

            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = m_IsBBoolSupported ? PlusOperator.DM_V_O_B : PlusOperator.DM_V_O;

            plusStatement.SetOperand(0, op++, indir);
            plusStatement.AddEndLifetime(indir);
            statementList.Add(plusStatement);

            ///
            /// read new value from tag
            ///

            // BBOOL showed some errors. instead copy to temporary variable (byte) to compare with data var word
            ISimaticStorage tagOp = (ISimaticStorage)tag;
            TypeClass plusType;
            // The copy type follows the tag width, and a 1-bit byte-bool is copied as a whole
            // Byte. An unsupported width returns null after earlier statements have been built,
            // and those statements are then discarded.
            switch (tagOp.BitSize)
            {
                case 1:
                    plusType = tagOp.IsByteBool ? TypeClass.Byte : TypeClass.Bool;
                    break;
                case 8:
                    plusType = TypeClass.Byte;
                    break;
                case 16:
                    plusType = TypeClass.Word;
                    break;
                case 32:
                    plusType = TypeClass.DWord;
                    break;
                case 64:
                    plusType = TypeClass.LReal;
                    break;
                default:
                    return null;
            }

            plusStatement = m_StatementFactory.CreatePlusStatement();
            if (plusType == TypeClass.Bool)
            {
                plusStatement.Operation = PlusOperator.X_OR;
            }
            else
            {
                plusStatement.Operation = PlusOperator.COPY;
                plusStatement.Types = new[] { plusType }; //additional) {
            }
            // Must condition is needed to set new values after comparison
            plusStatement.Cond = true;

            // generate indirect - new tag value
            indir = identManager.IdentFactory.CreateNativeIndirect(ptrDeclId.RefId, // incoming AccessId
                                                                   0, // subAddress
                                                                   true, // incoming pointer is "var-addr"
                                                                   true, // allocate operand in global range
                                                                   ParentSpecificStatement.Unknown);
            plusStatement.SetOperand(0, op++, indir);
            // Operand 0 is the stored value and operand 1 is the live tag, so this statement
            // writes the current tag value into the backup.
            plusStatement.SetOperand(1, op++, (ISimaticStorage)tag);
            statementList.Add(plusStatement);
            // Bool tags are compared by edge on the stored bit; every other type is compared for
            // inequality against the stored old value.
            if (((IOperand) tagOp).Type.TypeClass == TypeClass.Bool)
            {
                plusStatement = m_StatementFactory.CreatePlusStatement();
                plusStatement.Operation = tagOp.IsByteBool ? PlusOperator.S_F_EDGE_BYTEBOOL : PlusOperator.S_F_EDGE;
                plusStatement.SetOperand(0, op++, indir);
                plusStatement.AddEndLifetime(indir);
                // Both the pointer and the indirect end here, on the last statement that reads
                // through them.
                plusStatement.AddEndLifetime(ptrDeclId);
                statementList.Add(plusStatement);

                plusStatement = m_StatementFactory.CreatePlusStatement();
                plusStatement.Operation = tagOp.IsByteBool ? PlusOperator.L_B_EDGE : PlusOperator.S_O_EDGE;
                plusStatement.SetOperand(0, op++, tagOp);
                statementList.Add(plusStatement);
            }
            else
            {
                plusStatement = m_StatementFactory.CreatePlusStatement();
                plusStatement.Operation = PlusOperator.GETBIT;
                plusStatement.StatementCondition = Condition.ComparisonNotEqualThen;
                plusStatement.Types = new[] { GetStatementType((IOperand)tagOp) };

                plusStatement.SetOperand(0, op++, tagOp);
                plusStatement.SetOperand(1, op++, indir);
                plusStatement.AddEndLifetime(indir);
                plusStatement.AddEndLifetime(ptrDeclId);
                statementList.Add(plusStatement);
            }
            

            // added: add label
            // generate "label"
            // NOP  0
            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.STAT_END;
            statementList.Add(plusStatement);


            return (statementList);
        }
        #endregion


        #region Create debug trigger for never


        /// <summary>
        /// creates MC7 plus statements for never condition.
        /// </summary>        
        /// <returns>List of statements</returns>
        public IList<IBaseStatement> CreateMC7CodeNever()
        {
            List<IBaseStatement> statementList = new List<IBaseStatement>();

            // never != NOP
            // we need a statement with statement-condition == STAT_END
            // generate "label"
            IPlusStatement plusStatement = m_StatementFactory.CreatePlusStatement();
            // FALSE has to come before STAT_END so that the trigger condition never becomes true;
            // an end label on its own would not block the trigger.
            plusStatement.Operation = PlusOperator.FALSE;
            statementList.Add(plusStatement);

            // generate "label"
            // NOP  0
            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.STAT_END;
            statementList.Add(plusStatement);

            return (statementList);
        }
        #endregion

        #region Write our debug DB entry to an existing list of statements

        /// <summary>
        /// creates the needed MC7 statements and writes them to the given list of statements
        /// </summary>
        /// <param name="tempIdentList">[in,out] Temp identlist for dynamic allocation of temporary idents.</param>
        /// <param name="statementList">[in,out] List of statements, where the new statements are to be added.</param>
        /// <param name="ptrNr">[in] Number of the debug entry.</param>
        /// <param name="dbNr">[in] Number of the debug database.</param>               
        public void CreateDbEntryMC7p(List<IIdent> tempIdentList, List<IBaseStatement> statementList, int ptrNr, int dbNr)
        {
            IIdentManagerExternal identManager = m_IdentManager;

            // Every temp and constant created here is added to tempIdentList, so the caller can
            // allocate it and later release it.
            INativeIdent indirVar = identManager.IdentFactory.CreateNativeIdent(Location.W, OperandScope.Global, 0);
            tempIdentList.Add(indirVar);

            INativeIdent ptrDeclId = identManager.IdentFactory.CreateNativeIdent(Location.P, OperandScope.Temp, ptrNr);
            tempIdentList.Add(ptrDeclId);

            // dbNr        
            IInitInfo initInfoDb = identManager.CreateInitInfo();
            // dbNr is truncated to 16 bits, so only values from 0 to 65535 compare correctly.
            initInfoDb.WordVal = (ushort)dbNr;
            initInfoDb.DataType = TypeClass.Word;
            IIdent dbNrVal = identManager.IdentFactory.CreateConstant(null, null, initInfoDb, FormatFlags.None);
            tempIdentList.Add(dbNrVal);

            ///
            /// generate entry sequence
            ///

            // indirectvar = debug pointer
            IPlusStatement plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.PTR2DVAR;
            // The debug pointer's DB number is extracted into the word temp, so that it can be
            // compared with dbNr in the next statement.
            plusStatement.Operands = new IReference[] {
                                                          plusStatement.CreateReference(0, indirVar),
                                                          plusStatement.CreateReference(0, ptrDeclId)
                                                      };
            statementList.Add(plusStatement);

            // indirectvar == dbNr
            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.GETBIT;
            plusStatement.StatementCondition = Condition.ComparisonEqualThen;
            plusStatement.Types = new[]{ TypeClass.Word };
            // generate operands
            plusStatement.Operands = new IReference[] {
                                                          plusStatement.CreateReference(0, indirVar),
                                                          plusStatement.CreateReference(0, dbNrVal)
                                                      };
            statementList.Add(plusStatement);

            // JCN    exitPoint
            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.STAT_END;
            // Cond combined with Negated makes this a jump-if-not to the exit label, so the
            // statements after it run only when the entry matches.
            plusStatement.Cond = true;
            plusStatement.Negated = true;
            statementList.Add(plusStatement);
        }
        #endregion

        #region Write stackdepth check to an existing list of statements

        /// <summary>
        /// creates the needed MC7 statements and writes them to the given list of statements
        /// </summary>
        /// <param name="tempIdentList">[in,out] list of identifiers created by the code generator here.</param>
        /// <param name="statementList">[in,out] resulting statement list</param>
        /// <param name="depth">[in] stack depth to compare with.</param>
        public void CheckStackDepthMC7p(List<IIdent> tempIdentList, List<IBaseStatement> statementList, int depth)
        {
            IIdentManagerExternal identManager = m_IdentManager;

            INativeIdent marginValue = identManager.IdentFactory.CreateNativeIdent(Location.B, OperandScope.Global, 0);
            tempIdentList.Add(marginValue);

            // depthValue
            IInitInfo initInfoDepth = identManager.CreateInitInfo();
            // The depth is cast to a byte, so any value above 255 wraps around; for example, 300
            // becomes 44.
            initInfoDepth.ByteValue = (byte)depth;
            initInfoDepth.DataType = TypeClass.Byte;
            IIdent depthValue = identManager.IdentFactory.CreateConstant(null, null, initInfoDepth, FormatFlags.None);
            tempIdentList.Add(depthValue);

            ///
            /// generate entry sequence
            ///

            IPlusStatement plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.RINIT;
            // RINIT is given the Real type, although its operand is a byte temp.
            plusStatement.Types = new[]{ TypeClass.Real };
            plusStatement.Operands = new IReference[]
            {
                plusStatement.CreateReference(0, marginValue)
            };
            statementList.Add(plusStatement);

            // marginValue >= depth?
            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.GETBIT;
            plusStatement.StatementCondition = Condition.ComparisonGreaterOrEquaulThen;
            plusStatement.Types = new[]{ TypeClass.Byte };
            plusStatement.Operands = new IReference[] {
                                                          plusStatement.CreateReference(0, marginValue),
                                                          plusStatement.CreateReference(0, depthValue)
                                                      };
            statementList.Add(plusStatement);

            // JCN    exitPoint  
            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.STAT_END;
            plusStatement.Cond = true;
            plusStatement.Negated = true;
            statementList.Add(plusStatement);
        }
        #endregion

        #region Write our debug state machine entry to an existing list of statements

        /// <summary>
        /// creates the needed MC7 statements and writes them to the given list of statements
        /// </summary>
        /// <param name="tempIdentList">[in,out] list of identifiers created by the code generator here.</param>
        /// <param name="statementList">[in,out] resulting statement list</param>
        /// <param name="level">[in] callpath level</param>
        /// <param name="codeAddress">[in] state machine code address where this callpath entry comes from</param>
        /// <param name="quality">How much information is to be recorded of the code address.</param>
        public void CreateCallPathEntryMC7p(List<IIdent> tempIdentList, List<IBaseStatement> statementList, int level, DebugCodeAddress codeAddress, CallPathQuality quality)
        {
            IIdentManagerExternal identManager = m_IdentManager;

            // blockTypeVar, blockNrVar, instructionVar
            INativeIdent blockTypeVar = identManager.IdentFactory.CreateNativeIdent(Location.B, OperandScope.Global, 0);
            tempIdentList.Add(blockTypeVar);
            INativeIdent blockNrVar = identManager.IdentFactory.CreateNativeIdent(Location.W, OperandScope.Global, 0);
            tempIdentList.Add(blockNrVar);
            INativeIdent instructionVar = identManager.IdentFactory.CreateNativeIdent(Location.D, OperandScope.Global, 0);
            tempIdentList.Add(instructionVar);

            // ebene
            IInitInfo initInfoEbene = identManager.CreateInitInfo();
            // The level is truncated to a byte before it is passed as the call-path level operand.
            initInfoEbene.ByteValue = (byte)level;
            initInfoEbene.DataType = TypeClass.Byte;
            IIdent ebeneVal = identManager.IdentFactory.CreateConstant(null, null, initInfoEbene, FormatFlags.None);
            tempIdentList.Add(ebeneVal);

            byte blockTypeT;
            // The block kinds map to the numeric codes 1 to 5; Unknown and any unlisted block
            // class both map to 0.
            switch (codeAddress.BlockType)
            {
                case BlockClass.Unknown:
                    blockTypeT = 0;
                    break;
                case BlockClass.OB:
                    blockTypeT = 1;
                    break;
                case BlockClass.FB:
                    blockTypeT = 2;
                    break;
                case BlockClass.FC:
                    blockTypeT = 3;
                    break;
                case BlockClass.DB:
                    blockTypeT = 4;
                    break;
                case BlockClass.SFB:
                    blockTypeT = 5;
                    break;
                default:
                    blockTypeT = 0;
                    break;
            }

            // blockType
            IInitInfo initInfoBlockType = identManager.CreateInitInfo();
            initInfoBlockType.ByteValue = blockTypeT;
            initInfoBlockType.DataType = TypeClass.Byte;
            IIdent blockTypeVal = identManager.IdentFactory.CreateConstant(null, null, initInfoBlockType, FormatFlags.None);
            tempIdentList.Add(blockTypeVal);

            // DBNr
            IInitInfo initInfoDBNr = identManager.CreateInitInfo();
            // The block number is truncated to 16 bits, so a larger number would compare against a
            // wrapped value.
            initInfoDBNr.WordVal = (ushort)codeAddress.BlockNumber;
            initInfoDBNr.DataType = TypeClass.Word;
            IIdent DBNrVal = identManager.IdentFactory.CreateConstant(null, null, initInfoDBNr, FormatFlags.None);
            tempIdentList.Add(DBNrVal);

            // read the call path entry of the given level
            IPlusStatement plusStatement = m_StatementFactory.CreatePlusStatement();
            // A single read fills the block type, block number and instruction temps for the given
            // level, and the checks that follow compare each of them in turn.
            plusStatement.Operation = PlusOperator.DEBG_CPATH_O;
            plusStatement.Types = new[] { TypeClass.Real };
            plusStatement.Operands = new IReference[] {
                                                          plusStatement.CreateReference(0, blockTypeVar),
                                                          plusStatement.CreateReference(0, blockNrVar),
                                                          plusStatement.CreateReference(0, instructionVar),
                                                          plusStatement.CreateReference(0, ebeneVal)
                                                      };
            statementList.Add(plusStatement);

            // blockType == blockTypeVal
            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.GETBIT;
            plusStatement.StatementCondition = Condition.ComparisonEqualThen;
            plusStatement.Types = new[] { TypeClass.Byte };
            plusStatement.Operands = new IReference[] {
                                                          plusStatement.CreateReference(0, blockTypeVar),
                                                          plusStatement.CreateReference(0, blockTypeVal)
                                                      };
            statementList.Add(plusStatement);

            // JCN    exitPoint
            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.STAT_END;
            plusStatement.Cond = true;
            plusStatement.Negated = true;
            statementList.Add(plusStatement);

            // blockNr == DBNrVal
            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.GETBIT;
            plusStatement.StatementCondition = Condition.ComparisonEqualThen;
            plusStatement.Types = new[] { TypeClass.Word };
            plusStatement.Operands = new IReference[] {
                                                          plusStatement.CreateReference(0, blockNrVar),
                                                          plusStatement.CreateReference(0, DBNrVal)
                                                      };
            statementList.Add(plusStatement);

            // JCN    exitPoint
            plusStatement = m_StatementFactory.CreatePlusStatement();
            plusStatement.Operation = PlusOperator.STAT_END;
            plusStatement.Cond = true;
            plusStatement.Negated = true;
            statementList.Add(plusStatement);

            // detailed data requested?
            if (quality == CallPathQuality.Detailed)
            {
                IInitInfo initInfoCodeState = identManager.CreateInitInfo();
                initInfoCodeState.DwordVal = (uint)codeAddress.Instruction;
                initInfoCodeState.DataType = TypeClass.DWord;
                IIdent codeStateVal = identManager.IdentFactory.CreateConstant(null, null, initInfoCodeState, FormatFlags.None);
                tempIdentList.Add(codeStateVal);

                // instruction == codeStateVal
                plusStatement = m_StatementFactory.CreatePlusStatement();
                plusStatement.Operation = PlusOperator.GETBIT;
                plusStatement.StatementCondition = Condition.ComparisonEqualThen;
                plusStatement.Types = new[] { TypeClass.DWord };
                plusStatement.Operands = new IReference[] {
                                                              plusStatement.CreateReference(0, instructionVar),
                                                              plusStatement.CreateReference(0, codeStateVal)
                                                          };
                statementList.Add(plusStatement);

                // JCN    exitPoint
                plusStatement = m_StatementFactory.CreatePlusStatement();
                plusStatement.Operation = PlusOperator.STAT_END;
                plusStatement.Cond = true;
                plusStatement.Negated = true;
                statementList.Add(plusStatement);
            }
        }
        #endregion
        #endregion

        #region Static help methods

        /// <summary>
        /// Create const ident by specified parameters.
        /// </summary>
        /// <param name="identManager">Is used to create ident.</param>
        /// <param name="operandType">Is the operand type.</param>
        /// <param name="constValue">is the const value.</param>
        /// <returns>The created ident.</returns>
        static private IIdent CreateConst(IIdentManager identManager, TypeClass operandType, UInt64 constValue)
        {
            // The value is stored as 64 bits and tagged with the given type, so callers must pass
            // a value that fits that type.
            IInitInfo initInfoPlus = identManager.CreateInitInfo();
            initInfoPlus.Value64 = constValue;
            initInfoPlus.DataType = operandType;
            IIdent ident = identManager.IdentFactory.CreateConstant(null, null, initInfoPlus, FormatFlags.None);

            return (ident);
        }



        /// <summary>
        /// Converts the operand type to a statement operandtype.
        /// </summary>
        /// <param name="tagOperand">is the type that is used for a compare statement.</param>
        /// <returns>returns the statement operand type.</returns>
        private static TypeClass GetStatementType(IOperand tagOperand)
        {
            // Some tag types are compared using a different statement type; every type not listed
            // here is passed through unchanged.
            switch (tagOperand.Type.TypeClass)
            {
                case TypeClass.BByte:
                    return TypeClass.USInt;
                case TypeClass.SWord:
                    return TypeClass.Int;
                case TypeClass.Timer:
                    return TypeClass.Pointer;
                case TypeClass.DateAndTime:
                    return TypeClass.UInt16;
                case TypeClass.Counter:
                    return TypeClass.SInt;
                case TypeClass.Date:
                    return TypeClass.UInt16;
                default:
                    return tagOperand.Type.TypeClass;
            }
        }
        #endregion

        #region Member variables
        private readonly bool m_IsBBoolSupported;
        private readonly IPlusStatementFactory m_StatementFactory;
        private readonly IIdentManager m_IdentManager;
        #endregion
    }
}
