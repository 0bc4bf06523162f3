/*
 * Holds helpers for turning a diagram network into plus statements. A command/negation pair, a
 * per-part compile context and a pin description carry data between compile steps. JumpHelper
 * writes jumps and one shared label into a fragment, and the label must come after the jumps that
 * target it. The extension methods build a new fragment and a new FldNetPlusCompile for each call,
 * so no compile state carries over from one call to the next.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLD;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    #region Declarations
    /// <summary>
    /// Pairs two integers, a command and a negated value, which are fixed once constructed and
    /// exposed through read-only properties.
    /// </summary>
    public struct PlusCommands
    {
        private readonly int m_Command;
        private readonly int m_Negated;

        public int command
        {
            get
            {
                return m_Command;
            }
        }
        public int negated
        {
            get
            {
                return m_Negated;
            }
        }

        public PlusCommands(int c, int n)
        {
            m_Command = c;
            m_Negated = n;
        }
    }
    #endregion

    #region internal classes
    #region ICCompileHelperContext
    /// <summary>
    /// Gathers what compiling one part needs. The fragment and part must not be null, but the
    /// connection collection is stored unchecked and may be null. The two flags start as null and
    /// false and change only when a caller sets them.
    /// </summary>
    class ICCompileHelperContext
    {
        private IFLDPlusFragment m_PlusFragment;
        private IFLDPart m_Part;
        private ICollection<IFLDPartConnection> m_ConnectionsInGenericInterfaceOrder;
        private bool? m_HardcodedENOGeneration;
        private bool m_JumpIsRequiredForENGeneration;

        public ICCompileHelperContext(IFLDPlusFragment plusFragment, IFLDPart part, ICollection<IFLDPartConnection> connectionsInGenericInterfaceOrder)
        {
            if (plusFragment == null)
            {
                throw new ArgumentNullException("plusFragment");
            }
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }
            this.m_PlusFragment = plusFragment;
            this.m_Part = part;
            this.m_ConnectionsInGenericInterfaceOrder = connectionsInGenericInterfaceOrder;
        }

        public IFLDPlusFragment PlusFragment
        {
            get
            {
                return m_PlusFragment;
            }
        }

        public IFLDPart Part
        {
            get
            {
                return m_Part;
            }
        }

        /// <summary>
        /// Looked up through the part's net on every read rather than cached, so it always follows
        /// the part's current dependency.
        /// </summary>
        public IIdentManager IdentManager
        {
            get
            {
                return Part.Net.Dependency.IdentManager;
            }
        }

        public ICollection<IFLDPartConnection> ConnectionsInGenericInterfaceOrder
        {
            get
            {
                return m_ConnectionsInGenericInterfaceOrder;
            }
        }

        /// <summary>
        /// Nullable, so a caller can tell "not decided yet" (null, the initial value) apart from an
        /// explicit true or false.
        /// </summary>
        public bool? HardcodedENOGeneration
        {
            get
            {
                return m_HardcodedENOGeneration;
            }
            set
            {
                m_HardcodedENOGeneration = value;
            }
        }

        public bool JumpIsRequiredForENGeneration
        {
            get
            {
                return m_JumpIsRequiredForENGeneration;
            }
            set
            {
                m_JumpIsRequiredForENGeneration = value;
            }
        }
    }
    #endregion
        
    #region JumpHelper
    /// <summary>
    /// Emits jumps and compare-jumps that all target one lazily created label, then emits that
    /// label at most once. It also counts how many jumps it has generated.
    /// </summary>
    class JumpHelper
    {
        private ILabel m_label;
        /// <summary>
        /// Counts calls to the private GenerateLabel, so only the first call writes a label.
        /// </summary>
        private int m_genLabelCount;
        private int m_genJumpCount;
        /// <summary>
        /// Remembers the genBreak argument of the most recent GenerateJump, which decides whether
        /// the label gets a leading break.
        /// </summary>
        private bool m_genBreakBeforeLabel;
        private readonly IIdentManager m_identManager;
        private readonly IFLDPlusFragment m_frag;
        private readonly int m_LanguageElementId;

        public JumpHelper(IIdentManager identManager, IFLDPlusFragment frag, int languageElementId)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (frag == null)
            {
                throw new ArgumentNullException("frag");
            }
            m_identManager = identManager;
            m_frag = frag;
            m_LanguageElementId = languageElementId;
        }

        public int GeneratedJumpCount
        {
            get
            {
                return m_genJumpCount;
            }
        }

        /// <summary>
        /// Only the first call writes anything, and every later call returns null. At language
        /// level 3 or higher with breaks requested, the output is Break, Label, Break, and the
        /// trailing break is returned. Below level 3 only the label is written and returned.
        /// </summary>
        private IPlusStatement GenerateLabel(bool isLifeTimeEndForLabel)
        {
            IPlusStatement result;
            // The post-increment compares the old count, so the first call sees 0 and the second
            // sees 1 and takes the null branch.
            if (m_genLabelCount++ == 0)
            {
                if (m_genBreakBeforeLabel && m_frag.LanguageLevel >= 3u)
                {
                    m_frag.Generate(PlusOperator.Break, m_LanguageElementId);
                }

                result = m_frag.Generate(PlusOperator.Label, GetLabel(), m_LanguageElementId);
                if (isLifeTimeEndForLabel)
                {
                    // The label ident is operand 0 of the label statement, and its lifetime is
                    // ended here, at the label itself.
                    result.AddEndLifetime(((IBaseStatement)result).Operands[0].Operand);
                }

                // At level 3 or higher the returned statement becomes the trailing break, not the
                // label that carries the end of lifetime.
                if (m_frag.LanguageLevel >= 3u)
                {
                    result = m_frag.Generate(PlusOperator.Break, (IIdent)null, m_LanguageElementId);
                }
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Created once and reused, which is how every jump from this helper lands on the same
        /// label. It is created as a local, read-access ident with no name or path.
        /// </summary>
        private ILabel GetLabel()
        {
            if (m_label == null)
            {
                m_label = (ILabel)m_identManager.IdentFactory.CreateIdent(null, (PathElement[])null, OperandScope.Local, AccessModifier.Read);
            }
            return m_label;
        }

        /// <summary>
        /// At level 3 or higher with genBreak true, the jump is wrapped in a break on each side.
        /// Negated and Cond are set on the returned statement after it is generated. The genBreak
        /// value is stored for the later label.
        /// </summary>
        public IPlusStatement GenerateJump(bool jumpNot, bool conditional, bool genBreak = true)
        {
            m_genBreakBeforeLabel = genBreak;
            if (genBreak && m_frag.LanguageLevel >= 3u)
            {
                m_frag.Generate(PlusOperator.Break, m_LanguageElementId);
            }

            IPlusStatement pls2 = m_frag.Generate(PlusOperator.Jump, GetLabel(), m_LanguageElementId);
            if (genBreak && m_frag.LanguageLevel >= 3u)
            {
                m_frag.Generate(PlusOperator.Break, m_LanguageElementId);
            }

            pls2.Negated = jumpNot;
            pls2.Cond = conditional;
            m_genJumpCount++;
            return pls2;
        }

        /// <summary>
        /// Emits a jump, under the given relation and member type, that compares the two references
        /// and targets the shared label. It does not change the stored break flag, so the label's
        /// leading break still follows the last GenerateJump (false if there was none).
        /// </summary>
        public IPlusStatement GenerateJumpCompare(IFLDPartConnection con, Siemens.Welrator.PlcLanguages.PLInterface.Condition relation, TypeClass membertype, IReference memberIdent1, IReference memberIdent2)
        {
            if (con == null)
            {
                throw new ArgumentNullException("con");
            }
            if (memberIdent1 == null)
            {
                throw new ArgumentNullException("memberIdent1");
            }
            if (memberIdent2 == null)
            {
                throw new ArgumentNullException("memberIdent2");
            }
            IPlusStatement result = m_frag.GeneratesWithCondition(relation, membertype, PlusOperator.JumpCompare, con, new object[]
            {
                memberIdent1,
                memberIdent2,
                GetLabel()
            });
            m_genJumpCount++;
            return result;
        }

        /// <summary>
        /// The public form always ends the label's lifetime at the label statement.
        /// </summary>
        public IPlusStatement GenerateLabel()
        {
            return GenerateLabel(true);
        }

        /// <summary>
        /// When generateJump is true, the jump is written now and the label is written when the
        /// returned object is disposed, so statements generated inside the using block fall between
        /// jump and label. Because the label is written only once per helper, a second bracket on
        /// the same helper writes no new label.
        /// </summary>
        public IDisposable GenerateJumpInUsingBracket(bool generateJump, bool jumpNot, bool conditional, bool genBreak = true)
        {
            if (generateJump)
            {
                GenerateJump(jumpNot, conditional, genBreak);
                return OnDispose.Invoke(delegate
                {
                    GenerateLabel();
                });
            }
            // With generateJump false, no jump is written and the result of OnDispose.DoNothing()
            // is returned.
            return OnDispose.DoNothing();
        }
    }
    #endregion
    #endregion

    #region Hilfklassen
    #region ICCompileHelperPinInfo
    /// <summary>
    /// Describes one pin during compilation: its connection, actual and compiler references,
    /// optional library parameter info and whether the operand was converted implicitly.
    /// </summary>
    class ICCompileHelperPinInfo : IICCompileHelperPinInfo
    {
        private IFLDPartConnection m_Connection;
        private IReference m_ActualReference;
        private IReference m_CompilerReference;
        private ILibraryParameterInfo m_LibraryParameterInfo;
        private bool m_OperandIsImplicitlyConverted;

        public IFLDPartConnection Connection
        {
            get
            {
                return m_Connection;
            }
            set
            {
                m_Connection = value;
            }
        }

        public IReference ActualReference
        {
            get
            {
                return m_ActualReference;
            }
            set
            {
                m_ActualReference = value;
            }
        }

        public IReference CompilerReference
        {
            get
            {
                return m_CompilerReference;
            }
            set
            {
                m_CompilerReference = value; 
            }
        }

        public ILibraryParameterInfo LibraryParameterInfo
        {
            get
            {
                return m_LibraryParameterInfo;
            }
            set
            {
                m_LibraryParameterInfo = value;
            }
        }

        public bool OperandIsImplicitlyConverted
        {
            get
            {
                return m_OperandIsImplicitlyConverted;
            }
            set
            {
                m_OperandIsImplicitlyConverted = value;
            }
        }

        /// <summary>
        /// Library parameter info takes precedence when present. Otherwise the section comes from
        /// the pin direction, which requires Connection and its Pin to be set.
        /// </summary>
        public Section Section
        {
            get
            {
                Section result = (Section)0;
                if (m_LibraryParameterInfo != null)
                {
                    result = m_LibraryParameterInfo.Section;
                }
                else
                {
                    switch (this.Connection.Pin.Direction)
                    {
                        // The Input and InputRef directions map to the Input section.
                        case PinDirection.Input:
                        case PinDirection.InputRef:
                            return Section.Input;
                        case PinDirection.Output:
                            return Section.Output;
                        case PinDirection.InOut:
                            return Section.InOut;
                        case PinDirection.Static:
                            return Section.Static;
                        case PinDirection.Temp:
                            return Section.Temp;
                    }
                    // Any other direction is rejected here, so a new pin
                    // direction needs a case before it can be compiled without library info.
                    throw new NotImplementedException(string.Format("Direction value ({0}) unhandled", this.Connection.Pin.Direction));
                }
                return result;
            }
        }
    }
    #endregion

    #region NetPlusCompileExtension
    /// <summary>
    /// Entry points on a network. The two compile methods each build a fresh fragment and a fresh
    /// FldNetPlusCompile, and Calc runs a CalcNetwork without any fragment or debug services.
    /// </summary>
    static class NetPlusCompileExtension
    {
        private static FldNetPlusCompile GetNewFldNetPlusCompile(this IFLDNet net)
        {
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }
            return new FldNetPlusCompile(net);
        }

        /// <summary>
        /// The fragment is built from the compile unit's plus compiler, the compile unit itself and
        /// the debug info services passed by the caller.
        /// </summary>
        private static IFLDPlusFragment GetNewPlusFragment(IFLDNet net, IFldDebugInfoServices debugInfoServices)
        {
            ICompileUnit compileUnit = net.Dependency.CompileUnit;
            return new PlusFragment(compileUnit.GetPlusCompiler(), compileUnit, debugInfoServices);
        }

        public static bool CompilePlusfromTree(this IFLDNet net, IFldDebugInfoServices debugInfoServices)
        {
            // The fragment is built before the compiler object, and both come from the same net.
            IFLDPlusFragment fragment = GetNewPlusFragment(net, debugInfoServices);
            return net.GetNewFldNetPlusCompile().CompilePlusfromTree(fragment);
        }

        public static bool FloodingAlgorithm(this IFLDNet net, IFldDebugInfoServices debugInfoServices)
        {
            IFLDPlusFragment fragment = GetNewPlusFragment(net, debugInfoServices);
            return net.GetNewFldNetPlusCompile().FloodingAlgorithm(fragment);
        }

        public static bool Calc(this IFLDNet net)
        {
            return new CalcNetwork(net).Calc();
        }
    }
    #endregion
    #endregion
}
