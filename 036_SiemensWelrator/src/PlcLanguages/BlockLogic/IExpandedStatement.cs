/*
 * Describes one statement as settable fields for its operation, access and operand, with a range
 * and width for the whole statement and a separate range and width for the operand.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    public interface IExpandedStatement
    {
        AwlOperator Operation { get; set; }
        OperandRange StatementRange { get; set; }
        OperandWidth StatementWidth { get; set; }
        AwlAccess Access { get; set; }
        Format OperandFormat { get; set; }
        OperandRange OpdRange { get; set; }
        OperandWidth OpdWidth { get; set; }
        int ByteNumber { get; set; }
        int BitNumber { get; set; }
        int ConstValue { get; set; }
        /// <summary>
        /// Address and ByteLen are unsigned, while ByteNumber, BitNumber and ConstValue are signed
        /// ints.
        /// </summary>
        uint Address { get; set; }
        uint ByteLen { get; set; }
    }
}
