#define TRACE_ENABLED

using System;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fragment
{
    /// <summary>
    /// This class represents AWL fragments.
    /// They are part of the execution order.
    /// </summary>
    internal class AwlFragment : CodeFragment, IFLDAwlFragment
    {
        /// <summary>
        /// The parent net object.
        /// </summary>
        private readonly IFLDNet m_Net;

        /// <summary>
        /// Gets the AWL statement compiler.
        /// </summary>
        /// <value>The AWL statement compiler.</value>
        internal IAwlStatementCompiler Compiler => base.Compiler as IAwlStatementCompiler;

        /// <summary>
        /// Gets or sets the number of statements.
        /// </summary>
        public int StatementCount
        {
            get; set;
        }

        /// <summary>
        /// Index into the shared compiler statement list, not into this fragment; it is set once,
        /// by the first Generate call while StatementCount is still 0.
        /// </summary>
        private int m_FirstStatementIndex;

        /// <summary>
        /// Gets or sets the index of the first statement.
        /// </summary>
        public int FirstStatementIndex
        {
            get
            {
                return m_FirstStatementIndex;
            }
            set
            {
                m_FirstStatementIndex = value;
            }
        }

        /// <summary>
        /// Index into the shared compiler statement list of the most recently appended statement;
        /// updated by every Generate call.
        /// </summary>
        private int m_LastStatementIndex;

        /// <summary>
        /// Gets or sets the index of the last statement.
        /// </summary>
        public int LastStatementIndex
        {
            get
            {
                return m_LastStatementIndex;
            }
            set
            {
                m_LastStatementIndex = value;
            }
        }

        /// <summary>
        /// Constructor of the CAwlFragment class.
        /// </summary>
        /// <param name="compiler">The reference to the compiler.</param>
        /// <param name="net">The parent net element.</param>
        internal AwlFragment(IAwlStatementCompiler compiler, IFLDNet net)
        {
            // A null net is tolerated only by SetNetIDAtAwlStatement; CreateAwlReference, FupLabel
            // and the MaxInt/MinInt paths dereference it unchecked.
            m_Net = net;
            Type = FragmentType.AWL;
            base.Compiler = compiler;
        }

        public IReference CreateAwlReference(int uid, IIdent operand)
        {
            return m_Net.Dependency.BlockLogicExtractionInterface.CreateAwlReference(uid, operand);
        }

        /// <summary>
        /// Method to get a specific statement.
        /// </summary>
        /// <param name="index">The index of the statement.</param>
        /// <returns>Returns the found statement.</returns>
        public IAwlStatement GetStatement(int index)
        {
            // The index is relative to the fragment: 0 gives the first statement, so index
            // StatementCount - 1 equals LastStatementIndex when the fragment's statements are
            // contiguous in the compiler list.
            return Compiler.GetStatement(m_FirstStatementIndex + index) as IAwlStatement;
        }

        /// <summary>
        /// Gets the last statement of the fragment.
        /// </summary>
        /// <returns>Returns the last statement.</returns>
        public IAwlStatement GetLastStatement()
        {
            // Before any statement has been generated the index is still 0, so this returns the
            // compiler's statement 0 (or null), not a statement of this fragment.
            return Compiler.GetStatement(m_LastStatementIndex) as IAwlStatement;
        }

        /// <summary>
        /// Gets the first statement of the fragment.
        /// </summary>
        /// <returns>Returns the first statement.</returns>
        public IAwlStatement GetFirstStatement()
        {
            return Compiler.GetStatement(m_FirstStatementIndex) as IAwlStatement;
        }

        /// <summary>
        /// Method to generate an awl statement with only one operation.
        /// </summary>
        /// <param name="op">The operation of the statement.</param>
        /// <param name="treeRef">The block local tag who gets the same FUP label</param>
        /// <returns>The generated statement.</returns>
        public IAwlStatement Generate(AwlOperator op, IFLDTreeReference treeRef)
        {
            // The appended statement has no operand yet; an operand, if any, is attached by
            // CreateAwlRefFromIdent below.
            IAwlStatement newStatement = Generate(op);

            // Postprocessing.

            if (treeRef != null)
            {
                // The net id comes from the tree reference's own net, overwriting the id
                // Generate(op) took from this fragment's net.
                SetNetIDAtAwlStatement(treeRef, newStatement);

                if (treeRef.Ident != null)
                {
                    // Operand slot 0 is written by CreateAwlRefFromIdent and read back below, so
                    // both must use the same index.
                    const int index = 0; /// the key to the operand of the statement.

                    // Create awl reference from ident with network dependency for the absolutely case only (for relative and template case will be ignored in CreateAwlRefFromIdent).
                    treeRef.CreateAwlRefFromIdent(Compiler, newStatement, index);

                    if (newStatement != null)
                    {
                        // Get label from UdtMemberReference computed in CreateAwlRefFromIdent().
                        if(treeRef.Ident != null && treeRef.Ident is ILabel)
                        {
                            // A label operand also becomes the statement's label, so a jump target
                            // and its definition share one reference.
                            newStatement.Label = newStatement.Operands[index].Operand as IReference;
                        }
                    }
                }
            }

            return newStatement;
        }

        /// <summary>
        /// Method to generate an awl statement with one operation and one ident.
        /// </summary>
        /// <param name="op">The operation of the statement.</param>
        /// <param name="ident">The ident.</param>
        /// <returns>The generated statement.</returns>
        public IAwlStatement Generate(AwlOperator op, IIdent ident)
        {
            // The operand key is drawn after Generate(op) has not yet run, so it precedes the UID
            // the statement itself receives.
            return this.Generate(op, ident, Compiler.GetNextStatementUID());
        }

        /// <summary>
        /// Method to generate an awl statement with one operation and one ident. The UID of the operand is defined by the key.
        /// </summary>
        /// <param name="op">The operation of the statement.</param>
        /// <param name="ident">The ident.</param>
        /// <param name="key">The UID of the operand.</param>
        /// <returns>The generated statement.</returns>
        public IAwlStatement Generate(AwlOperator op, IIdent ident, int key)
        {
            IAwlStatement newStatement = Generate(op);
            SetNetIDAtAwlStatement(newStatement);

            if (ident != null)
            {
                // A null ident leaves the statement without operands, for example a jump whose
                // label was never created.
                newStatement.SetOperand(0, key, ident);

                // Postprocessing.
                if (newStatement != null)
                {
                    if (ident is ILabel)
                    {
                        newStatement.Label = newStatement.Operands[0].Operand as IReference;
                    }
                }
            }

            return newStatement;
        }

        /// <summary>
        /// Method to generate an awl statement with only one operation.
        /// </summary>
        /// <param name="op">The operation of the statement.</param>
        /// <returns>The generated statement.</returns>
        public IAwlStatement Generate(AwlOperator op)
        {
            IAwlStatement newStatement = Compiler.AppendNewStatement();
            SetNetIDAtAwlStatement(newStatement);

            // The statement was just appended, so it sits at the end of the compiler list.
            LastStatementIndex = Compiler.StatementCount - 1;

            // Only the first statement of the fragment fixes the start index; later ones leave it
            // unchanged.
            if (StatementCount == 0)
            {
                FirstStatementIndex = LastStatementIndex;
            }

            StatementCount++;

            // Set UID explicitly after calling AppendNewStatement().
            newStatement.UId = Compiler.GetNextStatementUID();

            newStatement.Operation = op;
            for (int i = 0; i < newStatement.NumBLs.Length; i++)
            {
                // Every order-group entry is set to 2 for every generated statement, whatever the
                // operator.
                newStatement.NumBLs[i] = 2; // In one statement all BLs of one order group are contained.
            }

            return newStatement;
        }

        /// <summary>
        /// Method to generate a statement with an operator and operands.
        /// </summary>
        /// <param name="op">The used operator.</param>
        /// <param name="con">The connection where to load.</param>
        /// <param name="operands">The operands. An OperandSource is used to specify the source of the operand.</param>
        /// <returns>Returns the created statement.</returns>
        public IAwlStatement Generates(AwlOperator op, IFLDPartConnection con, params object[] operands)
        {
            if (con == null)
            {
                throw new ArgumentNullException("con");
            }

            // Stays null, and nothing is generated, when operands is null.
            IAwlStatement result = null;

            IIdent ident = null;

            ICompileUnit cu = con.Part.Net.Dependency.CompileUnit;
            IAwlStatement lastStatement = null;

            if (operands != null)
            {
                // Each operand source overwrites ident, so only the last resolving item decides
                // the operand; a PinID sets ident to the operand of its resolved reference.
                foreach (var item in operands)
                {
                    if (item is OperandSource)
                    {
                        OperandSource source = ((OperandSource)item);

                        switch (source)
                        {
                            case OperandSource.Wire:
                                {
                                    var wireData = ((IPlusGeneratorWireData)con.Wire.ClientData);
                                    ident = wireData.Reference.Operand;
                                    break;
                                }
                            case OperandSource.FupLabel:
                                {
                                    ident = con.Part.FupLabel;
                                    break;
                                }
                            case OperandSource.MaxInt:
                                {
                                    // The constant's cross-reference location is the last
                                    // statement already generated, so at least one statement must
                                    // exist before a MaxInt/MinInt operand is used.
                                    lastStatement = GetLastStatement();

                                    var ucrLoc = new CrossRefLocation()
                                    {
                                        UId = lastStatement.UId,
                                        OperationId = (int)lastStatement.Operation,
                                        AccessKind = CrossRefAccessKind.DATA,
                                        NetId = cu.RefID
                                    };

                                    var initValue = con.Net.Dependency.IdentManager.CreateInitInfo();
                                    // Written as Value64 with a long literal text, whereas MinInt
                                    // below writes LIntVal; both are typed INT.
                                    initValue.Value64 = 32767; // Maximum Int is represended by the value 32767.
                                    initValue.DataType = TypeClass.INT;
                                    initValue.ConstantFormat = Format.Default;
                                    ident = cu.Parent.IdentManager.IdentFactory.CreateConstant(ucrLoc, "L#32767", initValue, FormatFlags.None);

                                    break;
                                }
                            case OperandSource.MinInt:
                                {
                                    cu = con.Part.Net.Dependency.CompileUnit;

                                    lastStatement = GetLastStatement();

                                    var ucrLoc = new CrossRefLocation()
                                    {
                                        UId = lastStatement.UId,
                                        OperationId = (int)lastStatement.Operation,
                                        AccessKind = CrossRefAccessKind.DATA,
                                        NetId = cu.RefID
                                    };

                                    var initValue = con.Net.Dependency.IdentManager.CreateInitInfo();
                                    // The literal is -32767, not -32768, matching the text
                                    // "L#-32767".
                                    initValue.LIntVal = -32767; // Minimum Int is represended by the value -32767.
                                    initValue.DataType = TypeClass.INT;
                                    initValue.ConstantFormat = Format.Default;
                                    ident = cu.Parent.IdentManager.IdentFactory.CreateConstant(ucrLoc, "L#-32767", initValue, FormatFlags.None);
                                    break;
                                }
                        }
                    }
                    else if (item is PinID)
                    {
                        IFLDReference source = con.Part.AccessHelper.GetReference((IFLDPartConnectionInternalUId)item);
                        if (source == null || source.Operand == null)
                        {
                            ident = null;
                            // Fails the whole call; no statement is appended for an unresolved
                            // pin.
                            throw new NetException("Calling SetOperand() with null is never correct.");
                        }

                        ident = (IIdent)source.Operand;
                    }
                }

                result = Generate(op, ident);
            }

            return result;
        }

        /// <summary>
        /// Loads a connection with possibly negated state.
        /// </summary>
        /// <param name="c">The connection that must be loaded.</param>
        /// <returns>Returns the generated load statement.</returns>
        public IAwlStatement LoadNegated(IFLDPartConnection c)
        {
            if (c == null)
            {
                throw new ArgumentNullException("c");
            }

            IAwlStatement st = null;

            // Short, commutative or split wires already carry the value in the RLO, so no load is
            // emitted, only a NOT_RLO when negated; without negation the result is null.
            if (((IPlusGeneratorWireData)c.Wire.ClientData).Short ||
                 ((IPlusGeneratorConnectionData)c.ClientData).Commutative ||
                 ((IPlusGeneratorConnectionData)c.ClientData).Split)
            {
                // If loading via a RLO short the complete RLO will be established.
                // Concrete fickling when a split must return.
                if (c.Negated)
                {
                    st = Generate(AwlOperator.NOT_RLO);
                }
            }
            else if (c.Pin.Type != TypeClass.BOOL)
            {
                // Non-BOOL values are loaded into the accumulator with no negation applied.
                st = Generates(AwlOperator.LOAD, c, OperandSource.Wire);
            }
            else if (!c.Wire.Powerline)
            {
                if (c.Part.GateFacade.GateType == GateTypeInternal.CALLCOND)
                {
                    // Conditional calls take their own operator, derived from the connection's
                    // negation, instead of AND/AND_NOT.
                    st = Generates((AwlOperator)c.CommandOrNegated(FragmentType.AWL), c, OperandSource.Wire);
                }
                else
                {
                    st = Generates(c.Negated ? AwlOperator.AND_NOT : AwlOperator.AND, c, OperandSource.Wire);
                }
            }

            return st;
        }

        /// <summary>
        /// Stores a connection with possibly negated state.
        /// </summary>
        /// <param name="c">The connection that must be resolved.</param>
        /// <returns>The created saving statement.</returns>
        public IAwlStatement StoreNegated(IFLDPartConnection c)
        {
            if (c == null)
            {
                throw new ArgumentNullException("c");
            }

            IAwlStatement st = null;

            if (c.Negated)
            {
                // The negation is emitted before the shortcut check, so it also applies when no
                // store follows; its statement is not returned.
                Generate(AwlOperator.NOT_RLO);
            }

            if (((IPlusGeneratorWireData)c.Wire.ClientData).Short ||
                 ((IPlusGeneratorConnectionData)c.ClientData).Commutative ||
                 ((IPlusGeneratorConnectionData)c.ClientData).Split)
            {
                // If loading via a RLO short the complete RLO will be established.
                // So saving is unnecessary.
                return null;
            }

            if (c.Pin.Type == TypeClass.BOOL)
            {
                st = Generates(AwlOperator.ASSIGN, c, OperandSource.Wire);
            }
            else
            {
                st = Generates(AwlOperator.TRANSFER, c, OperandSource.Wire);
            }

            return st;
        }

        public AwlOperator GetAwlCommand(GateTypeInternal gateType, TypeClass operandType)
        {
            return AwlDefinitions.GetAwlCommand(gateType, operandType);
        }

        /// <summary>
        /// Method to convert the datatype of the RLO.
        /// Uses the conversion tabular from the awl documentation.
        /// </summary>
        /// <param name="srcType">The source data type.</param>
        /// <param name="destType">The destination data type.</param>
        /// <returns>Returns a conversion command.</returns>
        public string[] GetConversion(TypeClass srcType, TypeClass destType)
        {
            return AwlDefinitions.GetConversion(srcType, destType);
        }

        /// <summary>
        /// Method to convert the datatype of the RLO.
        /// Uses the conversion tabular from the awl documentation.
        /// </summary>
        /// <param name="srcType">The source data type.</param>
        /// <param name="destType">The destination data type.</param>
        /// <returns>Returns a conversion command.</returns>
        public AwlOperator GetClassicConversion(TypeClass srcType, TypeClass destType)
        {
            return AwlDefinitions.GetClassicConversion(srcType, destType);
        }

        /// <summary>
        /// Generates an AWL fragment that resolves the enable pin of a box.
        /// </summary>
        /// <param name="con">The connection of the enable pin.</param>
        public void EnPin(IFLDPartConnection con)
        {
            if (con == null)
            {
                throw new ArgumentNullException("con");
            }

            // The enable value must be in the RLO before the conditional jump evaluates it.
            LoadNegated(con);

            // Create label for this box. (BLSDK)
            con.Part.FupLabel = CreateLabel(con);

            // Skips the box body when EN is false; FupLabel later places the matching target.
            Generate(AwlOperator.JUMP_IF_NOT, con.Part.FupLabel);
        }

        /// <summary>
        /// Generates an AWL fragment that resolves the enable out pin of a box.
        /// </summary>
        /// <param name="con">The connection of the EnOut pin.</param>
        public void EnoPin(IFLDPartConnection con)
        {
            // A null connection throws ArgumentNullException from StoreNegated.
            StoreNegated(con);
        }

        /// <summary>
        /// Generates an AWL fragment that resolves the enable out pin of a box.
        /// </summary>
        /// <param name="con">The Connection of the EnOut pin.</param>
        /// <returns>Returns the generated fragment.</returns>
        public IAwlStatement FupLabel(IFLDPartConnection con)
        {
            if (con == null)
            {
                throw new ArgumentNullException("con");
            }

            IAwlStatement result = null;

            // Only boxes that got a label from EnPin get a target; otherwise null is returned.
            if (con.Part.FupLabel != null)
            {
                IFLDWire fldWire;
                con.Part.AccessHelper.TryGetWire(PinNames.FUP_ENO, out fldWire);
                if (fldWire != null)
                {
                    // With a wired ENO, the AND keeps the RLO feeding ENO; its condition stays
                    // invalid until completed later.
                    result = Generate(con.Part.AccessHelper.GetConnection(PinNames.FUP_ENO).Negated ? AwlOperator.AND_NOT : AwlOperator.AND);  // Statement is completed by UDT at last in this visitor.
                    result.StatementCondition = Condition.Invalid;
                }
                else
                {
                    // Without ENO wiring a plain jump marks the label position.
                    result = Generate(AwlOperator.JUMP);
                }
                // Put label to first operand as reference with ILabel .
                result.Label = m_Net.Dependency.BlockLogicExtractionInterface.CreateAwlReference(m_Net.NextUID(), con.Part.FupLabel);
            }

            return result;
        }

        /// <summary>
        /// Gets the relation for cmp/equal/notEqual instructions.
        /// </summary>
        /// <param name="type">The gate type.</param>
        /// <returns>Returns the computed relation .</returns>
        public Condition GetRelation(GateTypeInternal type)
        {
            return AwlDefinitions.GetRelation(type);
        }

        /// <summary>
        /// Creates a label.
        /// </summary>
        /// <param name="con">The connection for that a label should be created.</param>
        /// <returns>The created label.</returns>
        public ILabel CreateLabel(IFLDPartConnection con)
        {
            if (con == null)
            {
                throw new ArgumentNullException("con");
            }

            ICompileUnit cu = con.Part.Net.Dependency.CompileUnit;
            var ucrLoc = default(CrossRefLocation);

            // With no statement yet, the location uses UId 0 and OperationId 0.
            if (this.StatementCount > 0) // Pointing to the previous AWL statement (PLK) : BST_STL-13875.
            {
                IAwlStatement lastStatement = GetLastStatement();
                ucrLoc.UId = lastStatement.UId;
                ucrLoc.OperationId = (int)lastStatement.Operation;
                ucrLoc.AccessKind = CrossRefAccessKind.DATA;
                ucrLoc.NetId = cu.RefID;
            }
            else
            {
                ucrLoc.UId = 0;
                ucrLoc.OperationId = 0;
                ucrLoc.AccessKind = CrossRefAccessKind.DATA;
                ucrLoc.NetId = cu.RefID;
            }

            // The label is created with no name and no location; ucrLoc is computed but not passed
            // in.
            return ((IIdentManager)cu.Parent.IdentManager).IdentFactory.CreateIdent(null, null,
                OperandScope.OWN, AccessModifier.DEFAULT) as ILabel;
        }

        /// <summary>
        /// Method to get Not a number for a specified data type. Used by math function related boxes.
        /// </summary>
        /// <param name="con">The input connection that triggered the creation of EnO start net.</param>
        /// <returns>The created constant ident.</returns>
        public IConstant GetNaN(IFLDPartConnection con)
        {
            if (con == null)
            {
                throw new ArgumentNullException("con");
            }

            ICompileUnit cu = con.Part.Net.Dependency.CompileUnit;
            // Requires at least one previous statement; the constant is cross-referenced to it.
            IAwlStatement lastStatement = GetLastStatement();

            var ucrLoc = new CrossRefLocation()
            {
                UId = lastStatement.UId,
                OperationId = (int)lastStatement.Operation,
                AccessKind = CrossRefAccessKind.DATA,
                NetId = cu.RefID
            };

            var initValue = con.Net.Dependency.IdentManager.CreateInitInfo();
            // The 32-bit pattern 0x7FFFFFFF is stored as DWORD and matches the text
            // "DW#16#7FFFFFFF".
            initValue.Value64 = 0x7FFFFFFF; // NaN for float is represented by the value of 7FFFFFFF.
            initValue.DataType = TypeClass.DWORD;
            initValue.ConstantFormat = Format.Default;
            return cu.Parent.IdentManager.IdentFactory.CreateConstant(ucrLoc, "DW#16#7FFFFFFF", initValue, FormatFlags.None);
        }

        /// <summary>
        /// Method to generate AWL code for a wire only basing on operations.
        /// </summary>
        /// <param name="wire">The wire to generate AWL code.</param>
        public void GenerateIdentityWire(IFLDWire wire)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            for (int i = 0; i < wire.AccessHelper.ConnectionCount; i++)
            {
                // Non-reference connections are skipped but still consume an index, so only
                // connection 0 loads; every later reference stores.
                if (wire.Connections[i] is IFLDReference)
                {
                    IFLDReference reference = wire.Connections[i] as IFLDReference;
                    if (reference.Operand.Type.TypeClass == TypeClass.BOOL)
                    {
                        // BOOL wires move through the RLO with AND and ASSIGN; other types through
                        // the accumulator with LOAD and TRANSFER.
                        Generate(i == 0 ? AwlOperator.AND : AwlOperator.ASSIGN, reference.Operand);
                    }
                    else
                    {
                        Generate(i == 0 ? AwlOperator.LOAD : AwlOperator.TRANSFER, reference.Operand);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the net id of the compileunit to a awl statement, if existent.
        /// </summary>
        /// <param name="st">The awl statement.</param>
        private void SetNetIDAtAwlStatement(IAwlStatement st)
        {
            IAwlStatementInternal statement = st as IAwlStatementInternal;

            // Statements not implementing IAwlStatementInternal, or a missing net or compile unit,
            // keep their current net id.
            if (statement != null &&
                m_Net != null &&
                m_Net.Dependency.CompileUnit != null)
            {
                statement.NetID = m_Net.Dependency.CompileUnit.RefID;
            }
        }

        /// <summary>
        /// Sets the net id of the compileunit to a awl statement, if existent.
        /// </summary>
        /// <param name="treeRef">Providing net.</param>
        /// <param name="st">The awl statement.</param>
        private static void SetNetIDAtAwlStatement(IFLDTreeReference treeRef, IAwlStatement st)
        {
            IAwlStatementInternal statement = st as IAwlStatementInternal;

            // treeRef must not be null; callers check it first.
            if (statement != null && treeRef.Net != null && treeRef.Net.Dependency.CompileUnit != null)
            {
                statement.NetID = treeRef.Net.Dependency.CompileUnit.RefID;
            }
        }
    }
}
