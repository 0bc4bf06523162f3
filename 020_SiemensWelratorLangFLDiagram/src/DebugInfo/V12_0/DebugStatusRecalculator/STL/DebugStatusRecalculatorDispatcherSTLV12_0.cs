/*
 * Recalculates the debug status of one STL statement by sending it to an opcode-specific routine
 * on a recalculator chosen for the controller family. The constructor stores its collaborators and
 * then picks the recalculator once, from the PlcScope of the compile unit's parent; that choice
 * stays fixed for the dispatcher's lifetime. RecalculateStatement maps the statement's AwlOperator
 * to a delegate on that recalculator through GetRecalculateStatementMethod. It stores the delegate
 * on the statement's container, so the switch runs only until the container holds a method.
 * Opcodes without a routine get the recalculator's dummy method instead of null, and scopes
 * without a recalculator make every call return 0.
 */
using System;
using Siemens.Welrator.PlcLanguages.Block.Compiler.Tools;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;


namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.STL
{
    /// <summary>
    /// One dispatcher serves one compile unit, because the controller family is read from that unit
    /// in the constructor and the recalculator is never replaced afterwards.
    /// </summary>
    internal class DebugStatusRecalculatorDispatcherSTLV12_0
    {
        /// <summary>
        /// Passed unchanged to the constructor of whichever recalculator is chosen for the scope;
        /// the dispatcher itself only exposes it through the DebugInformationFactory property.
        /// </summary>
        private readonly IDebugInformationFactory m_DebugInformationFactory;

        /// <summary>
        /// Handed to the chosen recalculator's constructor together with the factory; it has to be
        /// set before the recalculator is built, or the recalculator would receive null.
        /// </summary>
        private readonly IIdentCacheFacade m_IdentCacheFacade;
        /// <summary>
        /// Stays null for the S7400EX, S7300EX and BRIVOBEX_S7_1500 scopes, and
        /// RecalculateStatement tests for that null before any dispatch. It is not readonly because
        /// a helper method called from the constructor assigns it, not the constructor itself.
        /// </summary>
        private DebugStatusRecalculatorSTLBaseV12_0 m_DebugStatusRecalculatorSTL;

        public DebugStatusRecalculatorDispatcherSTLV12_0(ICompileUnit compileUnit, IIdentCacheFacade identCacheFacade, IDebugInformationFactory debugInformationFactory)
        {
            // All three arguments are checked up front, so a dispatcher is never built with null
            // collaborators and the helper's own compileUnit check can never fire from here.
            if (compileUnit == null) throw new ArgumentNullException("compileUnit");
            if (identCacheFacade == null) throw new ArgumentNullException("identCacheFacade");
            if (debugInformationFactory == null) throw new ArgumentNullException("debugInformationFactory");

            // Both fields must be assigned before the next call, because the recalculator
            // constructors read them through m_IdentCacheFacade and the DebugInformationFactory
            // property.
            m_IdentCacheFacade = identCacheFacade;
            m_DebugInformationFactory = debugInformationFactory;

            // The compile unit is used only here and is not kept, so a dispatcher cannot later
            // follow a change of controller family; a new dispatcher has to be made instead.
            GetDebugStatusRecalculatorSTL(compileUnit);
        }

        /// <summary>
        /// Read by GetDebugStatusRecalculatorSTL when it builds the family-specific recalculator;
        /// it is protected, so a derived dispatcher can reach the same factory.
        /// </summary>
        protected IDebugInformationFactory DebugInformationFactory
        {
            get { return m_DebugInformationFactory; }
        }

        /// <summary>
        /// Returns whatever the statement's routine returns, or 0 for a null container or when the
        /// controller family has no recalculator. The first
        /// call for a container picks and stores its routine; later calls on the same container
        /// reuse the stored delegate without looking at the opcode again.
        /// </summary>
        public int RecalculateStatement(DebugValueContainerSTLV12_0 statementDebugValueContainer)
        {
            // Both null cases return 0 before the container is touched, so no delegate is stored.
            // For the three scopes without a recalculator, every statement therefore yields 0 on
            // every call.
            if (statementDebugValueContainer == null || m_DebugStatusRecalculatorSTL == null)
            {
                return 0;
            }

            // The container caches the delegate across calls. The delegate is bound to this
            // dispatcher's recalculator instance, so a container first handled here keeps calling
            // that instance even if it is later passed to another dispatcher.
            if (statementDebugValueContainer.RecalculateStatementMethod == null)
            {
                // The cache is written here, before the first call, so the lookup happens on the
                // first recalculation of the container and not when the container is built.
                statementDebugValueContainer.RecalculateStatementMethod =
                    this.GetRecalculateStatementMethod(statementDebugValueContainer);

                // A null result comes from opcodes the switch leaves unmapped, such as BEU, NONE,
                // NOP_0 and NOP_1, and from any opcode with no case at all.
                if (statementDebugValueContainer.RecalculateStatementMethod == null)
                {
                    // Installing the dummy method instead of leaving null keeps later calls for an
                    // unmapped opcode from running the switch again; the value returned for such
                    // statements is whatever RecalculateStatementMethodDummy returns.
                    statementDebugValueContainer.RecalculateStatementMethod =
                        new RecalculateStatementMethodSTLV12_0(
                            m_DebugStatusRecalculatorSTL.RecalculateStatementMethodDummy);
                }
            }

            // The container is passed to its own stored delegate, so the routine reads its inputs
            // from the statement's own debug values, and its int result goes straight back to the
            // caller.
            return statementDebugValueContainer.RecalculateStatementMethod(statementDebugValueContainer);
        }

        /// <summary>
        /// Only two scopes get a recalculator here, one class per controller family, and both are
        /// built with the same pair of collaborators. Three scopes deliberately get none, and any
        /// other scope makes construction fail.
        /// </summary>
        private void GetDebugStatusRecalculatorSTL(ICompileUnit compileUnit)
        {
            if (compileUnit == null) throw new ArgumentNullException("compileUnit");

            // The parent is cast directly to ITargetInfoProvider, so a parent that does not
            // implement it throws InvalidCastException, and the scope lookup cannot fall back to
            // another source of target information.
            switch (((ITargetInfoProvider)compileUnit.Parent).PLC.PlcScope)
            {
                case PlcScope.S7300:
                    m_DebugStatusRecalculatorSTL = new DebugStatusRecalculatorSTL300V12_0(m_IdentCacheFacade,
                                                                                      this.DebugInformationFactory);
                    break;
                case PlcScope.S7400:
                    m_DebugStatusRecalculatorSTL = new DebugStatusRecalculatorSTL400V12_0(m_IdentCacheFacade,
                                                                                      this.DebugInformationFactory);
                    break;
                // These scopes leave the recalculator null on purpose. The dispatcher is still
                // built without error, and RecalculateStatement returns 0 for every statement
                // instead of throwing.
                case PlcScope.S7400EX:
                case PlcScope.S7300EX:
                case PlcScope.BRIVOBEX_S7_1500:
                    // Do nothing.
                    break;
                // Any PlcScope value not listed above, including values added to the enum later,
                // makes the constructor throw, so a new controller family needs its own case here.
                default:
                    throw new NotImplementedException("unknown classic PLC.");
            }
        }

        /// <summary>
        /// Builds, but does not store, the delegate for one statement. Every delegate is bound to
        /// m_DebugStatusRecalculatorSTL, so it must only run once that field is non-null, which
        /// RecalculateStatement checks first. A null return means no routine exists for the opcode.
        /// </summary>
        private RecalculateStatementMethodSTLV12_0 GetRecalculateStatementMethod(DebugValueContainerSTLV12_0 statementDebugValueContainer)
        {
            RecalculateStatementMethodSTLV12_0 recalculateStatementMethodSTL = null; 

            // This guard only matters for other callers, since RecalculateStatement already
            // returns early for a null container.
            if (statementDebugValueContainer == null)
            {
                return null;
            }
            
            // There is no default branch, so any opcode without a case leaves the local null.
            // Several opcodes share one routine; for example, all six bracket openers from
            // A_BRACKET to XN_BRACKET map to CalcOpenBracket, which then has to tell them apart by
            // reading the container's opcode itself.
            switch (statementDebugValueContainer.AwlOperator)
            {
                case AwlOperator.A:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcA;
                    break;
                case AwlOperator.AN:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcAN;
                    break;
                case AwlOperator.A_BRACKET:
                case AwlOperator.AN_BRACKET:
                case AwlOperator.O_BRACKET:
                case AwlOperator.ON_BRACKET:
                case AwlOperator.X_BRACKET:
                case AwlOperator.XN_BRACKET:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcOpenBracket;
                    break;
                case AwlOperator.ASSIGN:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcAssign;
                    break;
                // Six opcodes share CalcAdd, including INC and DEC, so that routine must handle
                // each of these opcodes, not only ADD.
                case AwlOperator.ADD:
                case AwlOperator.INC:
                case AwlOperator.DEC:
                case AwlOperator.ADDI:
                case AwlOperator.ADDD:
                case AwlOperator.ADD_PTR:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcAdd;
                    break;
                case AwlOperator.ADD_AR1:
                case AwlOperator.ADD_AR2:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcAddAr;
                    break;
                case AwlOperator.AW:
                case AwlOperator.AD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcAw_Ad;
                    break;
                // BE, BEA and BEC each get their own routine, while BEU below falls through with
                // none and receives the dummy method.
                case AwlOperator.BE:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcBE;
                    break;
                case AwlOperator.BEA:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcBEA;
                    break;
                case AwlOperator.BEC:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcBEC;
                    break;
                // BEU breaks without assigning, so the method returns null and
                // RecalculateStatement installs the dummy method for it.
                case AwlOperator.BEU:
                    break;
                case AwlOperator.BTI:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcBTI;
                    break;
                case AwlOperator.BTD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcBTD;
                    break;
                case AwlOperator.CAR:
                case AwlOperator.CAC:
                case AwlOperator.CDB:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcCac_Car_Cdb;
                    break;
                case AwlOperator.CC:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcCC;
                    break;
                case AwlOperator.CALL:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcCall;
                    break;
                case AwlOperator.CAW:
                case AwlOperator.CAD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcCaw_Cad;
                    break;
                case AwlOperator.CD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcCD;
                    break;
                case AwlOperator.CU:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcCU;
                    break;
                case AwlOperator.CLR:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcClr;
                    break;
                case AwlOperator.DIVD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcDivD;
                    break;
                case AwlOperator.DIVI:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcDivI;
                    break;
                case AwlOperator.DTB:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcDTB;
                    break;
                case AwlOperator.SE:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcExtend;
                    break;
                case AwlOperator.FN:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcFall;
                    break;
                case AwlOperator.FR:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcFree;
                    break;
                case AwlOperator.ITB:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcITB;
                    break;
                case AwlOperator.ITD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcITD;
                    break;
                case AwlOperator.MODD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcModD;
                    break;
                // All eighteen jump opcodes, LOOP included, are sent to the single CalcJumps
                // routine.
                case AwlOperator.JU:
                case AwlOperator.JL:
                case AwlOperator.JC:
                case AwlOperator.JCN:
                case AwlOperator.JCB:
                case AwlOperator.JNB:
                case AwlOperator.JBI:
                case AwlOperator.JNBI:
                case AwlOperator.JO:
                case AwlOperator.JOS:
                case AwlOperator.JZ:
                case AwlOperator.JN:
                case AwlOperator.JP:
                case AwlOperator.JM:
                case AwlOperator.JPZ:
                case AwlOperator.JMZ:
                case AwlOperator.JUO:
                case AwlOperator.LOOP:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcJumps;
                    break;
                // The load forms L, LC and the four data-block register loads all go to CalcL,
                // while the address-register loads are handled separately by CalcLar below.
                case AwlOperator.L:
                case AwlOperator.LC:
                case AwlOperator.L_DBLG:
                case AwlOperator.L_DBNO:
                case AwlOperator.L_DILG:
                case AwlOperator.L_DINO:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcL; 
                    break;
                case AwlOperator.LAR1:
                case AwlOperator.LAR2:
                case AwlOperator.LAR1_AR2:
                case AwlOperator.LAR1_P:
                case AwlOperator.LAR2_P:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcLar;
                    break;
                case AwlOperator.LSTW:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcLStw;
                    break;
                case AwlOperator.MULD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcMulD;
                    break;
                case AwlOperator.MULI:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcMulI;
                    break;
                case AwlOperator.NEGD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcNegD;
                    break;
                case AwlOperator.NEGI:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcNegI;
                    break;
                case AwlOperator.NOT:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcNot;
                    break;
                // These three no-operation values are listed only to show they are covered on
                // purpose; like BEU they return null and end up on the dummy method.
                case AwlOperator.NONE:
                case AwlOperator.NOP_0:
                case AwlOperator.NOP_1:
                    break;
                case AwlOperator.SF:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcOffDelay;
                    break;
                case AwlOperator.SD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcOnDelay;
                    break;
                case AwlOperator.OW:
                case AwlOperator.OD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcOw_Od;
                    break;
                case AwlOperator.SP:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcPulse;
                    break;
                case AwlOperator.R:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcR;
                    break;
                case AwlOperator.SS:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcRetentive;
                    break;
                case AwlOperator.FP:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcRise;
                    break;
                case AwlOperator.RLD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcRLD;
                    break;
                case AwlOperator.RLDA:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcRLDA;
                    break;
                case AwlOperator.RRD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcRRD;
                    break;
                case AwlOperator.RRDA:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcRRDA;
                    break;
                case AwlOperator.RND:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcRND;
                    break;
                case AwlOperator.RND_MINUS:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcRNDFloor;
                    break;
                case AwlOperator.RND_PLUS:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcRNDCeil;
                    break;
                case AwlOperator.S:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcS;
                    break;
                case AwlOperator.SAVE:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcSave;
                    break;
                case AwlOperator.SET:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcSet;
                    break;
                case AwlOperator.SLD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcSLD;
                    break;
                case AwlOperator.SLW:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcSLW;
                    break;
                case AwlOperator.SRD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcSRD;
                    break;
                case AwlOperator.SRW:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcSRW;
                    break;
                case AwlOperator.SSD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcSSD;
                    break;
                case AwlOperator.SSI:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcSSI;
                    break;
                case AwlOperator.SUBD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcSubD;
                    break;
                case AwlOperator.SUBI:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcSubI;
                    break;
                // Sixteen floating-point opcodes, from the four basic operations to the
                // trigonometric functions, share CalcRealArithmethics.
                case AwlOperator.ADDR:
                case AwlOperator.SUBR:
                case AwlOperator.MULR:
                case AwlOperator.DIVR:
                case AwlOperator.ABS:
                case AwlOperator.SQR:
                case AwlOperator.SQRT:
                case AwlOperator.EXP:
                case AwlOperator.LN:
                case AwlOperator.SIN:
                case AwlOperator.COS:
                case AwlOperator.TAN:
                case AwlOperator.NEGR:
                case AwlOperator.ASIN:
                case AwlOperator.ACOS:
                case AwlOperator.ATAN:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcRealArithmethics;
                    break;
                // The eighteen comparisons cover three number types times six relations, and all
                // of them use CalcCompare, so the comparison kind and type must come from the
                // container's opcode.
                case AwlOperator.EQ_I:
                case AwlOperator.NE_I:
                case AwlOperator.GT_I:
                case AwlOperator.LT_I:
                case AwlOperator.GE_I:
                case AwlOperator.LE_I:
                case AwlOperator.EQ_D:
                case AwlOperator.NE_D:
                case AwlOperator.GT_D:
                case AwlOperator.LT_D:
                case AwlOperator.GE_D:
                case AwlOperator.LE_D:
                case AwlOperator.EQ_R:
                case AwlOperator.NE_R:
                case AwlOperator.GT_R:
                case AwlOperator.LT_R:
                case AwlOperator.GE_R:
                case AwlOperator.LE_R:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcCompare;
                    break;
                case AwlOperator.O:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcO;
                    break;
                case AwlOperator.ON:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcON;
                    break;
                case AwlOperator.POP:
                case AwlOperator.PUSH:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcPush_Pop;
                    break;
                case AwlOperator.T:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcT;
                    break;
                case AwlOperator.TAR1:
                case AwlOperator.TAR2:
                case AwlOperator.TAR1_AR2:
                case AwlOperator.TAR2_AR1:
                case AwlOperator.TAR:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcTar;
                    break;
                case AwlOperator.TRUNC:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcTrunc;
                    break;
                case AwlOperator.TSTW:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcTStw;
                    break;
                case AwlOperator.UC:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcUC;
                    break;
                case AwlOperator.X:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcX;
                    break;
                case AwlOperator.XN:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcXN;
                    break;
                // XOW and XOD share CalcXw_Xd with INVI and INVD, so a change to that routine
                // affects all four opcodes.
                case AwlOperator.XOW:
                case AwlOperator.XOD:
                case AwlOperator.INVI:
                case AwlOperator.INVD:
                    recalculateStatementMethodSTL = m_DebugStatusRecalculatorSTL.CalcXw_Xd;
                    break;
            }

            // Null is a valid result here; the caller replaces it with the dummy method, so only
            // RecalculateStatement decides the fallback.
            return recalculateStatementMethodSTL;
        }
    }
}
