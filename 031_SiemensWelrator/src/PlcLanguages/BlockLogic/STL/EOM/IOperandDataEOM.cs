/*
 * An operand as returned by IStatementDataEOM.FirstOperand, SecondOperand or Label: its position
 * number, its ident data and a settable UId.
 */
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM
{
    interface IOperandDataEOM
    {
        int OperandNumber
        {
            get;
        }

        IIdentDataEOM OperandData
        {
            get;
        }

        int UId { get; set; }
    }
}
