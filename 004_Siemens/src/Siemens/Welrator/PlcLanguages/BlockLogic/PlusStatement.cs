#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Siemens.Automation.Basics.Resources;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Resource;
using Siemens.Welrator.Lang.ProDiagSv;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.UnitTree.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.MC7plus.Internal;
using Siemens.Welrator.PlcLanguages.BlockHandling;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Represents an instruction
    /// </summary>
    public class PlusStatement : IPlusStatement, IBaseStatement
    {
        #region Members

        private bool m_Cond;
        private bool m_Eno;
        private bool m_Negated;
        private bool m_Write;
        private bool m_NoInt;
        private bool m_STW;
        private bool m_BreakpointEnabled;
        private PlusOperator m_Operation;
        private TypeClass[] m_Types;
        private ICallInfo m_CallInfo;
        private Condition m_Condition;
        private IReference[] m_Operands;
        private int m_UId;
        private IList<IIdent> m_LifetimeStarts;
        private IList<IIdent> m_LifetimeEnds;
        private int m_Length;

        #endregion

        /// <summary>
        /// Get the RealStatUId of the statement
        /// </summary>
        /// <returns>real statement UID</returns>
        public int RealStatUId
        {
            get
            {
                return m_RealStatementUId;
            }
        }

        /// <summary>
        /// Get the number of the operand for which the RealStatUId was set
        /// </summary>
        /// <returns>operand number</returns>
        public int RealStatOpdNumber
        {
            get
            {
                return m_RealStatOpdNumber;
            }
        }

        /// <summary>
        /// Gets or sets the length in byte of the current statement
        /// </summary>
        public int Length
        {
            get
            {
                return m_Length;
            }
            set
            {
                m_Length = value;
            }
        }

        #region IPlusStatement Members

        /// <summary>
        /// Gets or sets all idents which starts its life time in current <see cref="IPlusStatement"/> instance.
        /// </summary>
        public IList<IIdent> LifetimeStarts
        {
            get
            {
                return m_LifetimeStarts; ;
            }
            set
            {
                m_LifetimeStarts = value;
            }
        }

        /// <summary>
        /// Gets or sets all idents which ends its life time in current <see cref="IPlusStatement"/> instance.
        /// </summary>
        public IList<IIdent> LifetimeEnds
        {
            get
            {
                return m_LifetimeEnds;
            }
            set
            {
                m_LifetimeEnds = value;
            }
        }

        #endregion
        public bool BreakpointEnabled
        {
            get
            {
                return m_BreakpointEnabled;
            }
            set
            {
                m_BreakpointEnabled = value;
            }
        }

        #region Constructors

        private int m_RealStatementUId = -1;
        private int m_RealStatOpdNumber = -1;
        private int m_Sac = -1;

        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public PlusStatement()
        {
        }

        /// <summary>
        /// Initializes the instance.
        /// </summary>
        /// <param name="PlusOperator">The operator which is used.</param>
        public PlusStatement(PlusOperator PlusOperator)
        {
            // The Operation setter allocates the operand and type arrays from the statement info,
            // so it must run before any operand or type is set.
            Operation = PlusOperator;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="originalStatement">The original <see cref="PlusStatement"/> instance.</param>
        /// <exception cref="ArgumentNullException"><paramref name="originalStatement"/> is <c>null</c>.</exception>
        public PlusStatement(IPlusStatement originalStatement)
        {
            if (originalStatement == null)
            {
                throw new ArgumentNullException("originalStatement");
            }

            // set basic properties
            Operation = originalStatement.Operation;
            Cond = originalStatement.Cond;
            Eno = originalStatement.Eno;
            Negated = originalStatement.Negated;
            Write = originalStatement.Write;
            NoInterrupt = originalStatement.NoInterrupt;

            // index walks the original operands in step with this statement's slots, so operand
            // numbers keep their positions in the copy.
            int index = 0;
            if (originalStatement.Operands != null)
            {
                foreach (IReference reference in originalStatement.Operands)
                {
                    // With the toggle on and a compiler ident present, a new reference carrying the
                    // original's compiler ident is stored in this statement's slot; otherwise a new
                    // reference is built through SetOperand.
                    if (reference != null &&
                        Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.ToggleIdentFreePlusExpand.Instance.IsON &&
                        reference.CompilerIdent != null)
                    {
                        IReference newOperand = CreateReference(reference.UId, reference.Operand);
                        newOperand.CompilerIdent = reference.CompilerIdent;
                        newOperand.Operand = reference.Operand;
                        newOperand.UId = reference.UId;
                        if (m_Operands == null || index >= m_Operands.Length)
                        {
                            Array.Resize<IReference>(ref m_Operands, index + 1);
                        }
                        m_Operands[index] = newOperand;
                    }
                    else if (reference != null)
                    {
                        //adjust reference UIds and operands
                        this.SetOperand(index, reference.UId, reference.Operand);
                    }
                    // Incremented for null and non-null references alike, so slot numbers stay
                    // aligned with the original.
                    index++;
                }
            }

            // Types is assigned after the operands because the Operation setter above replaced
            // m_Types with a fresh empty array.
            Types = originalStatement.Types;
            StatementCondition = originalStatement.StatementCondition;

            // we dont duplicate the call info, where should it point to...?
            this.m_CallInfo = originalStatement.CallInfo;

            // set these last one
            // Otherwise they will be copied!
            UId = originalStatement.UId;
            // SetOperand above calls AddStartLifetime and may have created a new start list;
            // assigning the original's lists afterwards replaces it, so the copy shares the
            // original's lifetime lists.
            STW = originalStatement.STW;
            LifetimeStarts = originalStatement.LifetimeStarts;
            LifetimeEnds = originalStatement.LifetimeEnds;
            BreakpointEnabled = originalStatement.BreakpointEnabled;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Indicates the COND (conditional operation) information. (default value is <c>false</c>)
        /// </summary>
        public bool Cond
        {
            get
            {
                return m_Cond;
            }

            set
            {
                m_Cond = value;
            }
        }

        /// <summary>
        /// Indicates if the operation has Eno (enable Out)
        /// </summary>
        public bool Eno
        {
            get
            {
                return m_Eno;
            }
            set
            {
                m_Eno = value;
            }
        }

        
        /// <summary>
        /// Indicates if statement is negated.
        /// </summary>
        public bool Negated
        {
            get
            {
                return m_Negated;
            }

            set
            {
                m_Negated = value;
            }
        }
        
        
        /// <summary>
        /// Indicates if interrupts during operation are not allowed.
        /// </summary>
        public bool NoInterrupt
        {
            get
            {
                return m_NoInt;
            }

            set
            {
                m_NoInt = value;
            }
        }

        
        public bool STW
        {
            get
            {
                return m_STW;
            }
            set
            {
                m_STW = value;
            }
        }

        

        /// <summary>
        /// Indicates if the operation is a write operation.
        /// </summary>
        public bool Write
        {
            get
            {
                return m_Write;
            }
            set
            {
                m_Write = value;
            }
        }

        /// <summary>
        /// Opertor needed for expansion, can order the information associated with correct operands.
        /// </summary>
        /// <remarks>if the operation needs a CallInfo it is generated at same time</remarks>
        public PlusOperator Operation
        {
            get
            {
                return m_Operation;
            }
            set
            {
                m_Operation = value;
                // The info is looked up for the new operator; an operator without a
                // PlusStatementInfo would fail here with a null reference.
                PlusStatementInfo si = this.StatementInfo as PlusStatementInfo;

                // A new CallInfo replaces any existing one whenever the operator is set.
                if (si.HasCallInfo)
                {
                    // Need to create also callInfo.
                    this.AddCallInfo();
                }
                // ICALL gets an operand array even when its count is zero, so Operands is never
                // null for it; other zero-operand operators keep their previous array.
                if (si.OperandCount > 0 || m_Operation == PlusOperator.ICALL)
                {
                    m_Operands = new IReference[si.OperandCount];
                }
                // Types are always reset on operator change, discarding any previously assigned
                // types.
                if (si.TypeCount > 0)
                {
                    m_Types = new TypeClass[si.TypeCount];
                }
                else
                {
                    m_Types = null;
                }
            }
        }

        /// <summary>
        /// Retrieves the list of requiered TypeReferences for this operation
        /// </summary>
        /// <remarks>
        /// - only supported for enumeration with one item because of simplicity reasons.
        /// </remarks>
        public TypeClass[] Types
        {
            get
            {
                return m_Types;
            }

            set
            {
                m_Types = value;
            }
        }

        /// <summary>
        /// Gets the statement info.
        /// </summary>
        public IPlusStatementInfo StatementInfo
        {
            get
            {
                // This must be done to be performance-capable.
                return InstructionInfoManager.GetStatementInfo(this.Operation);
            }
        }

        public int Sac
        {
            get
            {
                return m_Sac;
            }
            set
            {
                m_Sac = value;
            }
        }

        #endregion
        #region Methods

        #region IPlusStatement Members

        /// <summary>
        /// Adds the given <paramref name="ident"/> as start of the life time into <see cref="IPlusStatement.LifetimeStarts"/> if not already in there.
        /// </summary>
        /// <param name="ident">The <see cref="IIdent"/> instance.</param>
        /// <exception cref="ArgumentNullException"><paramref name="ident"/> is <c>null</c>.</exception>
        public void AddStartLifetime(IIdent ident)
        {
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }
            // An ident already marked Used is ignored, so a lifetime start is recorded only once
            // across all statements, not just within this one.
            if (ident.Used) return;
            if (m_LifetimeStarts == null)
            {
                m_LifetimeStarts = new List<IIdent>();
            }
            // Only non-DB native idents and interface Temp variables get a tracked lifetime; other
            // idents are left untouched and not marked Used.
            if ((ident is INativeIdent &&
                ((INativeIdent)ident).Scope != OperandScope.DB) ||
                (ident is IInterfaceAccess && ((IInterfaceAccess)ident).Section == Section.Temp))
            {
                ident.Used = true;
                if (!LifetimeStarts.Contains(ident))
                    m_LifetimeStarts.Add(ident);
            }
            return;
        }

        [Obsolete("Needed for LSD-C support only.")]
        public void AddStartLifetime(IList<IIdent> identList)
        {
            // Unlike the single-ident overload, every ident is marked Used and recorded regardless
            // of scope or section.
            if (identList == null || identList.Count == 0) return;
            if (m_LifetimeStarts == null)
            {
                m_LifetimeStarts = new List<IIdent>();
            }
            foreach (IIdent ident in identList)
            {
                ident.Used = true;
            }
            foreach (IIdent ident in identList)
            {
                if (!m_LifetimeStarts.Contains(ident))
                    m_LifetimeStarts.Add(ident);
            }
        }

        /// <summary>
        /// Adds the given <paramref name="ident"/> as end of the life time into <see cref="IPlusStatement.LifetimeEnds"/> if not already in there.
        /// </summary>
        /// <param name="ident">The <see cref="IIdent"/> instance.</param>
        /// <exception cref="ArgumentNullException"><paramref name="ident"/> is <c>null</c>.</exception>
        public void AddEndLifetime(IIdent ident)
        {
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }
            if (m_LifetimeEnds == null)
            {
                m_LifetimeEnds = new List<IIdent>();
            }
            // Native idents release their reservation, other idents clear Used, so they can be
            // started again by a later statement.
            if (ident is INativeIdent)
            {
                ((INativeIdent)ident).Reserved = false;
            }
            else
            {
                ident.Used = false;
            }
            // The end is recorded only for native idents or Temp interface accesses; duplicates
            // are not filtered here.
            if (ident is INativeIdent || (ident is IInterfaceAccess && ((IInterfaceAccess)ident).Section == Section.Temp))
            {
                m_LifetimeEnds.Add(ident);
            }
        }

        /// <summary>
        /// Adds the given <paramref name="identList"/> as end of the life time into <see cref="IPlusStatement.LifetimeEnds"/>.
        /// </summary>
        /// <param name="identList">The list of <see cref="IIdent"/> instance.</param>
        public void AddEndLifetime(IList<IIdent> identList)
        {
            // All idents are released and appended without scope filtering or duplicate checks.
            if (identList == null || identList.Count == 0) return;
            if (m_LifetimeEnds == null)
            {
                m_LifetimeEnds = new List<IIdent>();
            }
            foreach (IIdent ident in identList)
            {
                if (ident is INativeIdent)
                {
                    ((INativeIdent)ident).Reserved = false;
                }
                else
                {
                    ident.Used = false;
                }
            }
            m_LifetimeEnds.AddRange(identList);
        }

        #endregion


        /// <summary>
        /// Indicates if the operand with the given number is written.
        /// </summary>
        public bool IsWriteAccess(int paraNum)
        {
            return GetParamInfo(paraNum).IsWriteAccess;
        }

        /// <summary>
        /// Indicates if the operand with the given number is read.
        /// </summary>
        public bool IsReadAccess(int paraNum)
        {
            // MC7+ manual says the operand is read access but linker/CPU seems to not support that
            // so we let it be a write only operand for now...
            if (this.Operation == PlusOperator.TCR && paraNum == 0) return false;
            return GetParamInfo(paraNum).IsReadAccess;
        }

        /// <summary>
        /// Indicates if the operand with the given number is both read and written.
        /// </summary>
        public bool IsReadWriteAccess(int paraNum)
        {
            // The parameter info is fetched before the TCR check, so an invalid operand number
            // throws even for TCR.
            PlusParameterInfo paramInfo = GetParamInfo(paraNum);
            // MC7+ manual says the operand is read access but linker/CPU seems to not support that
            // so we let it be a write only operand for now...
            if (this.Operation == PlusOperator.TCR && paraNum == 0) return false;
            return (paramInfo.IsReadAccess && paramInfo.IsWriteAccess);
        }


        /// <summary>
        /// Sets the <see cref="IReference"/> for the given <paramref name="operandNumber"/>.
        /// </summary>
        /// <param name="reference">The <see cref="IReference"/> instance for the given <paramref name="operandNumber"/>.</param>
        public bool SetOperand(int operandNumber, IReference reference)
        {
            // The array grows to fit the operand number, so statements with no or too few slots
            // accept operands; e.g. length 2 and operand 4 gives length 5 with null gaps.
            if (m_Operands == null || operandNumber >= m_Operands.Length)
            {
                // we can also be called for empty statements (with no operands)
                Array.Resize<IReference>(ref m_Operands, operandNumber + 1);
            }
            m_Operands[operandNumber] = reference;
            if (reference != null)
            {
                // Adjust the dest bit of the ident
                if (reference.Operand is INativeIdent)
                {
                    INativeIdent ident = reference.Operand as INativeIdent;
                    bool isWriteAccess = false;
                    PlusStatementInfo si = this.StatementInfo as PlusStatementInfo;
                    // Both branches compute the same value; GetParamInfo falls back to the last
                    // parameter for numbers beyond the list.
                    if (operandNumber < si.ParameterInfos.Length)
                    {
                        isWriteAccess = this.IsWriteAccess(operandNumber);
                    }
                    else
                    {
                        isWriteAccess = this.IsWriteAccess(operandNumber);
                    }
                    // IsDest is only ever raised here, never cleared, so one write use marks the
                    // ident as a destination.
                    if (!ident.IsDest) ident.IsDest = isWriteAccess;
                }

                // Idents are started in plus code because they are not present during import process.
                // Without plus statement it is not possible to know the life time of an ident.
                AddStartLifetime(reference.Operand);
            }
            return true;
        }

        /// <summary>
        /// Reads the statement from xml.
        /// </summary>
        public bool SetXml(System.Xml.XmlReader reader, IBaseIdentManager identManager, ICompileUnit unit, out bool setToNext)
        {
            if(unit == null)
            {
                throw new System.ArgumentNullException("unit");
            }
            // The ident manager is passed through an as-cast, so an incompatible instance arrives
            // as null.
            return SetXml(reader, identManager as Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager, unit.RefID, out setToNext);
        }

        /// <summary>
        /// Sets a new reference with the given uid and ident for the given operand number.
        /// </summary>
        public bool SetOperand(int operandNumber, int uid, IIdent ident)
        {           
            return SetOperand(operandNumber, CreateReference(uid, ident));
        }

        /// <summary>
        /// Sets a new reference without id (0) to the ident for the given operand number.
        /// </summary>
        public bool SetOperand(int operandNumber, IIdent ident)
        {
            return SetOperand(operandNumber, 0, ident);
        }

        /// <summary>
        /// Creates a new call info for the statement.
        /// </summary>
        public ICallInfo AddCallInfo()
        {
            m_CallInfo = new CallInfo();

            return this.m_CallInfo;
        }

        /// <summary>
        /// Gets or sets the call info.
        /// </summary>
        public ICallInfo CallInfo
        {
            get
            {
                return m_CallInfo;
            }
            set
            {
                m_CallInfo = value;
            }
        }

        /// <summary>
        /// Creates a reference for the given uid and operand.
        /// </summary>
        public IReference CreateReference(int uid, IIdent operand)
        {
            return new AwlReference(uid, operand);

        }

        /// <summary>
        /// Exports the statement to xml.
        /// </summary>
        public bool ExportXml(System.Xml.XmlWriter writer, CompileUnitExportFlags flags)
        {
            // Only diff or baseline exports are accepted; any other flag combination throws.
            if (((flags & CompileUnitExportFlags.ExportToDiff) == CompileUnitExportFlags.ExportToDiff) ||
                ((flags & CompileUnitExportFlags.ExportToBaseline) == CompileUnitExportFlags.ExportToBaseline))
            {
                return this.GetXml(writer);
            }
            else
            {
                throw new BlockLogicException("Unsupported flag configuration.");
            }
        }

        /// <summary>
        /// Writes nothing and always returns <c>true</c>.
        /// </summary>
        public bool GetXml(System.Xml.XmlWriter writer)
        {
            return true;
        }

        [Obsolete("only for emulation/ tests.")]
        internal bool SetXml(System.Xml.XmlReader reader, Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager, int unitId, out bool setToNext)
        {
            setToNext = true;
            return true;
        }

        /// <summary>
        /// Retrieves the operands of the current statement.
        /// </summary>
        public IReference[] Operands
        {
            get
            {
                return m_Operands;
            }
            set
            {
                m_Operands = value;
            }
        }



        /// <summary>
        /// Gets or sets the condition
        /// </summary>
        /// <seealso cref="IBaseStatement.StatementCondition"/>
        public Condition StatementCondition
        {
            get
            {
                return m_Condition;
            }
            set
            {
                m_Condition = value;
            }
        }

        /// <summary>
        /// Returns a debug representation of the statement.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override string ToString()
        {
            return GetType().ToString() + ", UId: " + this.UId + ", Op: " + this.Operation;
        }

        /// <summary>
        /// Indicates the uid of the current statement.
        /// </summary>
        public int UId
        {
            get
            {
                return m_UId;
            }
            set
            {
                m_UId = value;
            }
        }

        #endregion

        #region Auxilliary Methods
        
        /// <summary>
        /// Check for the IPlusParameterInfo with the given paraNum satisfies
        /// It also handle multiparameterInfos
        /// </summary>
        /// <param name="paraNum">The ParNum</param>
        private PlusParameterInfo GetParamInfo(int paraNum)
        {
            // count numbers only entries of type Parameter, so operand numbers skip non-Parameter
            // entries such as constants.
            int count = 0;
            PlusParameterInfo paraInfo = null;
            PlusStatementInfo si = this.StatementInfo as PlusStatementInfo;
            for (int i = 0; i < si.ParameterInfos.Length; i++)
            {
                if (si.ParameterInfos[i].Type == PlusParamType.Parameter)
                {
                    paraInfo = si.ParameterInfos[i] as PlusParameterInfo;
                    if (count == paraNum)
                        break;
                    count++;
                }
            }
            // Fallback for operand numbers past the listed parameters: the last entry is reused
            // and must itself be a Parameter, otherwise the number is rejected.
            if (paraInfo == null && count < paraNum)
            {
                // Means it's the Multiple one
                paraInfo = (si.ParameterInfos[si.ParameterInfos.Length - 1]) as PlusParameterInfo;
                if (paraInfo.Type != PlusParamType.Parameter)
                {
                    throw new PlusExpandException("Invalid operand number: " + paraNum.ToString() + " in " + this.Operation.ToString());
                }
            }
            return paraInfo;
        }

        #endregion

        /// <summary>
        /// Sets the Real Statement UID and the operand of the dependant statement.
        /// </summary>
        /// <param name="realStatementUId"> Real UID of the dependant statement</param>
        /// <param name="realStatementOperand">Operand corresponding to the dependant statment </param>
        public void SetRealStatement(int realStatementUId, int realStatementOperand)
        {
            // Only TCS statements carry a real statement reference; other operators throw.
            if (Operation != PlusOperator.TCS)
            {
                throw new PlusExpandException("This method can only be called for TCS statements.");
            }
            m_RealStatOpdNumber = realStatementOperand;
            m_RealStatementUId = realStatementUId;
        }


        /// <summary>
        /// Set the keepAlive flag for operand
        /// </summary>
        /// <param name="operandNumber"></param>
        public void SetKeepAlive(int operandNumber)
        {
            // Rejects negative, out-of-range and empty slots before setting KeepAlive on the
            // operand reference.
            if (operandNumber < 0 || this.Operands.Length <= operandNumber || m_Operands[operandNumber] == null)
                throw new PlusExpandException("Operand not valid");
            this.m_Operands[operandNumber].KeepAlive = true;
        }

    }

    [System.Serializable]
    internal class PlusSequenceException : System.Exception
    {
        internal PlusSequenceException(string msg) : base(msg)
        {
        }
    }

}
