/*
 * Builds the storage-backed nodes of an arithmetic expression tree and turns them into plus
 * statements. OpNode holds one operator, maps it to a PlusOperator, and uses precedence to decide
 * whether a newly parsed operator goes above or below the compiler's insertion point. Its PostGen
 * finishes each emitted statement and records it on the root found through the ResultNode chain.
 * IntermediateResultNode keeps the first and last statements reported to it. RootNode converts the
 * computed value from the part's source type to the type of the output connection, writes it into
 * the equation output, and registers that conversion with the debug info.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.HelperClasses;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.Nodes
{
    /// <summary>
    /// Carries an operand type fixed at construction, plus the first and last statements emitted
    /// for the subexpression it holds.
    /// </summary>
    internal class IntermediateResultNode : StorageNode
    {
        /// <summary>
        /// Set once by CheckFirstStatement to the first non-null statement offered; later offers
        /// are ignored.
        /// </summary>
        private IPlusStatement m_FirstStatement;
        /// <summary>
        /// The INVALID default is always replaced by the constructor argument.
        /// </summary>
        private readonly TypeClass m_type = TypeClass.INVALID;

        public IntermediateResultNode(TypeClass ot, global::Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.CalcCompiler calcCompiler)
            : base(calcCompiler)
        {
            m_type = ot;
        }

        public override TypeClass OperandType { get { return m_type; } }

        public override string Info()
        {
            return "IntermediateResultNode " + base.Info();
        }

        public override IPlusStatement Generate(IFLDPlusFragment frag, IFLDPartConnection con, ICalcCompilerDebugInfo debugInfo)
        {
            if (frag == null)
            {
                throw new ArgumentNullException("frag");
            }
            if (con == null)
            {
                throw new ArgumentNullException("con");
            }

            // The base statement is returned unless the special case below replaces it.
            var statement = base.Generate(frag, con, debugInfo);
            // Applies only when the parent is a UnaryOpNode and this node has exactly one child
            // that is an InputNode; First == Last also holds with no children, but then the
            // InputNode test fails.
            if ((Parent as UnaryOpNode) != null && First == Last && First as InputNode != null)
            {
                // Special case: intermediate result is the outcome of one UnaryOpNode and one InputNode
                var conLeID = con.GetLanguageElementId();
                // Instead of the base statement, copies the input's value into this node's output
                // with a BLKMOVE typed by the connection.
                statement = frag.GeneratesWithType(CalcNode.OType(con), PlusOperator.BLKMOVE, con,
                                                   Output.ToReference(conLeID), First.Output.ToReference(conLeID));
                // The second type slot, when present, is forced to the connection type as well, so
                // both operands of the move carry the same type before operand types are
                // converted.
                if (statement.Types.Length > 1)
                {
                    statement.Types[1] = CalcNode.OType(con);
                }
                // Type conversion and then the parent's PostGen run on the new statement, which
                // sets its condition and ENO flags and records it on the root.
                con.Part.GateFacade.ConvertOperandTypes(statement);
                (Parent as UnaryOpNode).PostGen(statement, con, frag);
            }
            return statement;
        }

        /// <summary>
        /// Only the first non-null statement is kept, and only that one gets its condition from the
        /// Result pin. A null con throws even when the statement is null.
        /// </summary>
        public void CheckFirstStatement(IPlusStatement possibleFirstStatement, IFLDPartConnection con, IFLDPlusFragment frag)
        {
            if (con == null)
            {
                throw new ArgumentNullException("con");
            }

            if (possibleFirstStatement == null)
            {
                return;
            }

            if (m_FirstStatement != null)
            {
                return;
            }

            m_FirstStatement = possibleFirstStatement;

            PlusGenerator.PlusGenerator.SetCondFromPin(con, m_FirstStatement, PinNames.Result, frag);
        }

        /// <summary>
        /// Overwritten by OpNode.PostGen on each call, so it holds the statement most recently
        /// finished there.
        /// </summary>
        public IPlusStatement LastStatement { get; set; }
    }

    /// <summary>
    /// Holds one calculation operator; its operand type is taken from its ResultNode rather than
    /// from the compiler.
    /// </summary>
    internal class OpNode : StorageNode
    {
        private readonly CalcOps m_op;

        public OpNode(CalcOps op, global::Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.CalcCompiler calcCompiler)
            : base(calcCompiler)
        {
            m_op = op;
        }

        public CalcOps Op { get { return m_op; } }
        public override TypeClass OperandType { get { return ResultNode.OperandType; } }

        /// <summary>
        /// Marks a generated statement as conditional and takes the condition from the Result pin
        /// only when ENO is disabled. It sets Eno to the opposite of DisableENO, then reports the
        /// statement to the root as the latest and possibly the first statement.
        /// </summary>
        public void PostGen(IPlusStatement st, IFLDPartConnection con, IFLDPlusFragment frag)
        {
            if (st == null)
            {
                throw new ArgumentNullException("st", "PostGen function st");
            }

            st.Cond = true;
            if (con.Part.DisableENO)
            {
                PlusGenerator.PlusGenerator.SetCondFromPin(con, st, PinNames.Result, frag);
            }
            st.Eno = !con.Part.DisableENO;
            // Both calls run on the IntermediateResultNode found by walking the ResultNode chain,
            // so LastStatement changes every time while the first statement is fixed by the first
            // call.
            Root.LastStatement = st;
            Root.CheckFirstStatement(st, con, frag);
        }

        /// <summary>
        /// Maps the operator to its PlusOperator; Inv and Xor both yield XOR_I, and any value
        /// without a case yields 0.
        /// </summary>
        protected PlusOperator Operator()
        {
            switch (m_op)
            {
                case CalcOps.Add:
                    return PlusOperator.ADD_OP;
                case CalcOps.Sub:
                    return PlusOperator.SUB_OP;
                case CalcOps.Mul:
                    return PlusOperator.MUL_OP;
                case CalcOps.Div:
                    return PlusOperator.DIV_OP;
                case CalcOps.Mod:
                    return PlusOperator.MOD_OP;

                case CalcOps.Expt:
                    return PlusOperator.EXPT_OP;

                case CalcOps.And:
                    return PlusOperator.AND_I;

                case CalcOps.Or:
                    return PlusOperator.OR_I;

                case CalcOps.Xor:
                    return PlusOperator.XOR_I;

                case CalcOps.Inv:
                    return PlusOperator.XOR_I;

                case CalcOps.Sqrt:
                    return PlusOperator.SQRT;

                case CalcOps.Sqr:
                    return PlusOperator.SQR;

                case CalcOps.Cos:
                    return PlusOperator.COS_I;

                case CalcOps.Sin:
                    return PlusOperator.SIN_I;

                case CalcOps.Tan:
                    return PlusOperator.TAN;

                case CalcOps.Acos:
                    return PlusOperator.ACOS;

                case CalcOps.Asin:
                    return PlusOperator.ASIN;

                case CalcOps.Atan:
                    return PlusOperator.ATAN;

                case CalcOps.Ln:
                    return PlusOperator.LN;

                case CalcOps.Exp:
                    return PlusOperator.EXP;

                case CalcOps.Frac:
                    return PlusOperator.FRAC;

                case CalcOps.Trunc:
                    return PlusOperator.TRUNC;

                case CalcOps.Round:
                    return PlusOperator.ROUND;

                case CalcOps.Ceil:
                    return PlusOperator.CEIL;

                case CalcOps.Floor:
                    return PlusOperator.FLOOR;

                case CalcOps.Neg:
                    return PlusOperator.NEG_I;

                case CalcOps.Abs:
                    return PlusOperator.ABS;

                case CalcOps.Swap:
                    return PlusOperator.BLK_SWAP;
            }
            return 0;
        }

        public override string Info()
        {
            return "OpNode " + base.Info() + " " + m_op;
        }

        /// <summary>
        /// Compares the precedence of the new operator with this one: a strictly higher value puts
        /// the new node below the compiler's insertion point, and an equal or lower value puts it
        /// above. For example, if this node's value is 1 and the new one's is 2, InsertOpBelowIP
        /// runs and Below is returned; with 2 and 2, InsertOpAboveIP runs.
        /// </summary>
        internal override InsertPos Insert(OpNode NodeToAdd, global::Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.CalcCompiler cmp)
        {
            int newPrecedence = Precedence(NodeToAdd.Op);
            int currentPrecedence = Precedence(Op);
            if (currentPrecedence < newPrecedence)
            {
                cmp.InsertOpBelowIP(NodeToAdd);
                return InsertPos.Below;
            }
            else
            {
                cmp.InsertOpAboveIP(NodeToAdd);
                return InsertPos.Above;
            }
        }

        private static int Precedence(CalcOps op)
        {
            return CalcHelper.Precedence(op);
        }
    }

    /// <summary>
    /// Adds the equation output ident that receives the final converted value.
    /// </summary>
    internal class RootNode : IntermediateResultNode
    {
        private readonly Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent m_EquationOutput;

        public RootNode(TypeClass ot, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent EquationOutput, global::Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.CalcCompiler calcCompiler)
            : base(ot, calcCompiler)
        {
            m_EquationOutput = EquationOutput;
        }

        public override string Info()
        {
            return "RootNode " + base.Info();
        }

        /// <summary>
        /// base.Generate runs for its effects, including the UnaryOpNode special case. Its returned
        /// statement is dropped, and the final conversion statement is returned instead.
        /// </summary>
        public override global::Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement Generate(IFLDPlusFragment frag, IFLDPartConnection con, ICalcCompilerDebugInfo debugInfo)
        {
            if (frag == null)
            {
                throw new ArgumentNullException("frag");
            }
            if (con == null)
            {
                throw new ArgumentNullException("con");
            }

            IPlusStatement convertstatement = null;
            IFLDPart part = con.Part;
            // The destination type is the type of the operand wired to this connection; the source
            // type is the part's SrcType.
            TypeClass dstTyp = PlusGeneratorWireExtension.GetReference(part.AccessHelper, con).Operand.Type.TypeClass;
            base.Generate(frag, con, debugInfo);

            IConvertibleOperand convertible;
            IImplicitConvertHelper convertHelper = con.GetNewImplicitConvertHelper(frag, dstTyp);
            TypeClass srcTyp = con.Part.SrcType;

            // A tree whose only child is an InputNode converts straight from the input's ident
            // rather than from a computed subexpression.
            if (First == Last && First as InputNode != null)
            {
                var inputConnection = ((InputNode)First).InConnection;
                TypeClass midTyp = PlusGeneratorWireExtension.GetReference(part.AccessHelper, inputConnection).Operand.Type.TypeClass;
                var midIdent = PlusGeneratorWireExtension.GetReference(con.Part.AccessHelper, inputConnection).Ident;
                var bridge = debugInfo.GetConvertibleOperand(inputConnection.Wire.UId);
                var tmpMidIdent = midIdent;

                // A mid conversion is needed when the input's type differs from the part's source
                // type. With unequal types there are two statements, input to Output and Output to
                // the equation output. With equal types there is one, input to the equation
                // output.
                bool isConvertWithMidResult = !(srcTyp == midTyp);
                if (isConvertWithMidResult)
                {
                    convertstatement = GenerateCalcConvert(convertHelper, inputConnection, midTyp, srcTyp, midIdent, Output, bridge.AfterConvertCallback);
                    tmpMidIdent = Output;

                    if (bridge != null)
                    {
                        bridge.LinkOperandToRealStatement(convertstatement.ToRealStatement());
                    }
                }
                // Closes the debug info record of the input wire before the final conversion is
                // created.
                debugInfo.FinalizeConvertAndAttachRlo(inputConnection.Wire.UId);

                //convert from srcTyp to dstTyp
                convertible = frag.DebugInfo.ReadOutConvertibleOperand(con.Wire, tmpMidIdent);
                convertstatement = GenerateCalcConvert(convertHelper, con, srcTyp, dstTyp, tmpMidIdent, m_EquationOutput, convertible.AfterConvertCallback);
                // The final statement becomes conditional when a mid conversion ran; otherwise it
                // keeps the Cond value the helper gave it.
                convertstatement.Cond |= isConvertWithMidResult;

                if (bridge != null)
                {
                    bridge.LinkOperandToRealStatement(convertstatement.ToRealStatement());
                }
            }
            else
            {
                convertible = frag.DebugInfo.ReadOutConvertibleOperand(con.Wire, Output);
                convertstatement = GenerateCalcConvert(convertHelper, con, srcTyp, dstTyp, Output, m_EquationOutput, convertible.AfterConvertCallback);
                // With a computed subexpression the value is always read from Output, and the
                // conversion is always conditional.
                convertstatement.Cond = true;
            }
            // Releases helper-owned natives once the conversions are built. The final convertible
            // operand is then finalized, bound to the output wire, linked to the real statement,
            // and stored under the wire's UId for later lookup through debugInfo.
            convertHelper.FreeUsedNatives();

            convertible.FinalizeConvertAndAttachRlo();
            convertible.DestOperand.Attach(con.Wire);
            convertible.LinkOperandToRealStatement(convertstatement.ToRealStatement());
            debugInfo.StoreConvertibleOperand(con.Wire.UId, convertible);
            return convertstatement;
        }

        /// <summary>
        /// Looks up a converter for the type pair, replacing a TOD pair with the factory's
        /// calculate-TOD variant. It configures EN and ENO from the part and from whether the
        /// conversion can fail, then generates the conversion. When no converter is returned, st
        /// stays null and is still passed to ConvertOperandTypes and returned.
        /// </summary>
        private static IPlusStatement GenerateCalcConvert(
            IImplicitConvertHelper cvtr,
            IFLDPartConnection convertConnection,
            TypeClass sTyp, TypeClass dTyp,
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent srcIdent,
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent dstIdent,
            AfterConvertCallback afterConvertCallback)
        {
            IPlusStatement st = null;
            var part = convertConnection.Part;
            var convertiblePair = cvtr.GetPairConverter(sTyp, dTyp);
            if (convertiblePair != null)
            {
                if (convertiblePair is ITODPair)
                {
                    convertiblePair = convertConnection.Net.Dependency.TypeConverterFactory.GetNewCalculateTODPair(
                        convertConnection.Net.Dependency.IdentInfo, convertConnection.Net.Dependency.IdentFactoryExtensions, convertiblePair as ITODPair);
                }

                cvtr.InitEnEno(part.AccessHelper.HasEnConnection(), !part.DisableENO, part, convertiblePair.CanFail());
                st = cvtr.GeneratePairConvert(convertConnection, srcIdent, dstIdent, convertiblePair, afterConvertCallback);
            }
            convertConnection.Part.GateFacade.ConvertOperandTypes(st);
            return st;
        }
    }
}
