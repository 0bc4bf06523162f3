using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Text;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// a single awl statement.
    /// </summary>
    [PublicUse]
    public interface IStatement : IBaseStatement
    {
        /// <summary>
        /// Array of block numbers assigned
        /// NOTE: index 0 is always the called block.
        /// ONLY to be used by the online-connection.
        /// </summary>
        int[] NumBLs
        {
            // Both accessors are part of the contract, so every implementation has to allow
            // replacing the whole array as well as reading it. Listing the setter first changes
            // nothing in C#.
            set;
            // The element type is int, so block numbers are passed as plain values rather than
            // references to block objects.
            get;
        }

        /// <summary>
        /// Array of subprogram numbers assigned
        /// NOTE: index 0 is always the called subprogram.
        /// ONLY to be used by the online-connection.
        /// </summary>
        int[] NumCRs
        {
            // As with NumBLs, implementations have to support both reading and assigning the whole
            // array. The accessor order has no effect.
            set;
            // The element type is int, so subprogram numbers are passed as plain values.
            get;
        }

        /// <summary>
        /// Access mode for Operand: Read, Write or ReadWrite
        /// </summary>
        AwlAccess OperandAccess { get; set; }

        /// <summary>
        /// Width (Bit/Byte/Word/DWord/Long) of Operand
        /// </summary>
        OperandWidth Width { get; set; }

        /// <summary>
        /// Range (Absolute/Indirect/IndirectSlice/Register/Timer/Counter/OPN-call) of Operand
        /// </summary>
        OperandRange Range { get; set; }

        /// <summary>
        /// Returns the part of the statement line left of the operand.
        /// </summary>
        /// <param name="mnemonic">Display mnemonic international or German</param>
        string GetLeftOfOperand(Mnemonic mnemonic);

        /// <summary>
        /// Returns the operand part of the statement line
        /// </summary>
        string RightOfOperand { get; }

        /// <summary>
        /// XML representation of this object in international mnemonics.
        /// </summary>
        string Xml { get; }

        /// <summary>
        /// Returns the awl statement including the label
        /// </summary>
        string StatementLine { get; }

        /// <summary>
        /// Label of a statement. Null if there is no label.
        /// </summary>
        IReference Label { get; set; }

        /// <summary>
        /// White spaces and label of statement to use when rebuilding the statement.
        /// The label will always be in international mnemonics.
        /// </summary>
        string LabelString { get; set; }

        /// <summary>
        /// Statement with namespace prefix for FCs in extended format (StatList.Xml)
        /// </summary>
        string GetOperationString(Mnemonic mnemonic);

        /// <summary>
        /// Operator of the statement.
        /// </summary>
        AwlOperator Operation { get; set; }

        /// <summary>
        /// Comments to this statement.
        /// </summary>
        ICommentItem[] Comments { get; set; }

        /// <summary>
        /// The user's tokens of the whole line 'LabelString StatementLine CommentString'
        /// </summary>
        string UserTokens { get; }

        /// <summary>
        /// The statement type.
        /// </summary>
        StatementType Type { get; }

        /// <summary>
        /// Token validity.
        /// </summary>
        TokenProperty Valid { get; set; }

        /// <summary>
        /// This function is used by the constructor of the PSL-ListView
        /// </summary>
        /// <param name="absoluteTags">use absolute tags</param>
        /// <param name="mnemonic">Display mnemonic international or German</param>
        string GetSyntacticalStatementLine(bool absoluteTags, Mnemonic mnemonic);

        /// <summary>
        /// Concatenates the user's tokens to a StringBuilder class instance
        /// </summary>
        /// <param name="builder">The instance</param>
        /// <param name="absoluteTags">use absolute tags</param>
        /// <param name="mnemonic">Display mnemonic international or German</param>
        void GetSyntacticalStatementLine(StringBuilder builder, bool absoluteTags, Mnemonic mnemonic);

        /// <summary>
        /// An error has been found.
        /// </summary>
        event ErrReportIncremental Err;

        /// <summary>
        /// Creates the call info of a call statement and keeps it as the statement's call info.
        /// </summary>
        ICallInfo AddCallInfo();
    }
}
