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

        impl: ['004_Siemens/src/Siemens/Welrator/PlcLanguages/BlockServices/ControlFlowGraph/Analysis/StatementProvider/StlStatementDataCache.cs', '004_Siemens/src/Siemens/Welrator/PlcLanguages/BlockLogic/STL/Statement/AwlStatement.4.cs', '004_Siemens/src/Siemens/Welrator/PlcLanguages/BlockLogic/STL/Statement/AwlStatement.5.cs', '004_Siemens/src/Siemens/Welrator/PlcLanguages/BlockLogic/STL/Statement/AwlStatement.6.cs', '004_Siemens/src/Siemens/Welrator/PlcLanguages/BlockLogic/STL/Statement/AwlStatement.2.cs', '004_Siemens/src/Siemens/Welrator/PlcLanguages/BlockLogic/STL/Statement/AwlStatement.9.cs', '004_Siemens/src/Siemens/Welrator/PlcLanguages/BlockLogic/STL/Statement/AwlStatement.cs', '004_Siemens/src/Siemens/Welrator/PlcLanguages/BlockLogic/STL/Statement/AwlStatement.3.cs', '004_Siemens/src/Siemens/Welrator/PlcLanguages/BlockLogic/STL/Statement/AwlStatement.8.cs', '004_Siemens/src/Siemens/Welrator/PlcLanguages/BlockLogic/STL/Statement/AwlStatement-1.cs']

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

        string GetLeftOfOperand(Mnemonic mnemonic);

        string RightOfOperand { get; }

        IReference Label { get; set; }

        ICommentItem[] Comments { get; set; }

        string UserTokens { get; }

        StatementType Type { get; }

        IReference IndirectIdent { get; set; }
    }
}
