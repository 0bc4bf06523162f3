/*
 * Declares a statement-list statement's operator, operands, location ids, call info, label,
 * comments and operand range, width and access as settable members, plus read-only views of its
 * user tokens, its statement type and the text right of its operand.
 */
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface
{
    /// <summary>
    /// The side of a statement-list statement that the PLC migration reads (implemented by AwlStatement).
    /// </summary>
    public interface VelvoTroMigrationStlStatement
    {
        bool UpdateXRefLocations();

        ICallInfo CallInfo { get; set; }

        AwlOperator Operation { get; set; }

        IReference[] Operands { get; set; }

        int NetID { get; set; }

        int UId { get; set; }

        OperandRange Range { get; set; }

        AwlAccess Access { get; set; }

        Condition StatementCondition { get; set; }

        int[] NumBLs { get; set; }

        int[] NumCRs { get; set; }

        AwlAccess OperandAccess { get; set; }

        OperandWidth Width { get; set; }

        /// <summary>
        /// The text left of the operand is asked for in a given mnemonic, unlike RightOfOperand,
        /// which takes none.
        /// </summary>
        string GetLeftOfOperand(Mnemonic mnemonic);

        string RightOfOperand { get; }

        IReference Label { get; set; }

        ICommentItem[] Comments { get; set; }

        string UserTokens { get; }

        StatementType Type { get; }

        IReference IndirectIdent { get; set; }
    }
}
