using System.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A single plus statement
    /// </summary>
    [PublicUse]
    public interface IPlusStatement : IBaseStatement
    {
        /// <summary>
        /// The MC7 plus operator.
        /// </summary>
        PlusOperator Operation { get; set; }

        /// <summary>
        /// Negated.
        /// </summary>
        bool Negated { get; set; }

        /// <summary>
        /// Conditional ( True-> "C" )
        /// </summary>
        bool Cond { get; set; }

        /// <summary>
        /// Is the eno-Output needed?
        /// </summary>
        bool Eno { get; set; }

        /// <summary>
        /// Is result written to RLO?
        /// </summary>
        bool Write { get; set; }

        /// <summary>
        /// Can the parameter be saved without interrupt
        /// </summary>
        bool NoInterrupt { get; set; }

        /// <summary>
        /// Concerns the STW
        /// </summary>
        bool STW { get; set; }

        /// <summary>
        /// The type-classes of the operands
        /// </summary>
        TypeClass[] Types { get; set; }

        /// <summary>
        /// The mc7-plus statement information
        /// </summary>
        IPlusStatementInfo StatementInfo { get; }

        /// <summary>
        /// Stack address counter
        /// </summary>
        int Sac { get; set; }

        /// <summary>
        /// length of the statement, when written in MC7
        /// </summary>
        int Length { get; set; }

        /// <summary>
        /// Start of lifetime idents
        /// </summary>
        IList<IIdent> LifetimeStarts { get; set; }

        /// <summary>
        /// End of lifetime idents
        /// </summary>
        IList<IIdent> LifetimeEnds { get; set; }

        /// <summary>
        /// Will enable/disable a breakpoint on statement
        /// </summary>
        bool BreakpointEnabled { get; set; }

        /// <summary>
        /// Returns the real statement uid for IMA and multi version instructions
        /// </summary>
        int RealStatUId { get; }

        /// <summary>
        /// Returns the operand number index (starting from 1) where the real statement uid is stored for multi version instructions
        /// </summary>
        int RealStatOpdNumber { get; }

        /// <summary>
        /// Set the real statement uid for IMA and multi version instructions
        /// </summary>
        void SetRealStatement(int realStatementUId, int realStatementOperand);

        /// <summary>
        /// Keep the ident alive until the operand will be destroyed
        /// </summary>
        void SetKeepAlive(int operandNumber);

        /// <summary>
        /// Checks whether an operand has a write access
        /// </summary>
        bool IsWriteAccess(int paraNum);

        /// <summary>
        /// Checks whether an operand has a read access
        /// </summary>
        bool IsReadAccess(int paraNum);

        /// <summary>
        /// Checks whether an operand has a read/write access
        /// </summary>
        bool IsReadWriteAccess(int paraNum);

        /// <summary>
        /// Add an ident to the lifetime starters
        /// </summary>
        void AddStartLifetime(IIdent ident);

        /// <summary>
        /// Add a list of idents to the lifetime starters
        /// </summary>
        void AddStartLifetime(IList<IIdent> identList);

        /// <summary>
        /// Add a list of idents to the lifetime enders
        /// </summary>
        void AddEndLifetime(IList<IIdent> identList);

        /// <summary>
        /// Add an ident to the lifetime enders
        /// </summary>
        void AddEndLifetime(IIdent ident);

        /// <summary>
        /// Sets an operand within the statement
        /// </summary>
        /// <param name="operandNumber">the number of the operand (1 is the first operand)</param>
        /// <param name="reference">the reference of the operand</param>
        /// <returns>true if sucessfull else false</returns>
        /// <remarks>Please make sure that the correct type of the operand is set!</remarks>
        bool SetOperand(int operandNumber, IReference reference);

        /// <summary>
        /// Sets an operand within the statement to a reference to the ident
        /// </summary>
        /// <param name="operandNumber">the number of the operand</param>
        /// <param name="uid">the id of the reference</param>
        /// <param name="ident">the ident the operand refers to</param>
        /// <returns>true if sucessfull else false</returns>
        bool SetOperand(int operandNumber, int uid, IIdent ident);

        /// <summary>
        /// Sets an operand within the statement to a reference to the ident that carries no id (0)
        /// </summary>
        bool SetOperand(int operandNumber, IIdent ident);

        /// <summary>
        /// Creates a reference of the statement to the ident
        /// </summary>
        IReference CreateReference(int uid, IIdent operand);

        /// <summary>
        /// Creates the call info of a call statement and keeps it as the statement's call info.
        /// </summary>
        PLInterface.ICallInfo AddCallInfo();
    }
}
