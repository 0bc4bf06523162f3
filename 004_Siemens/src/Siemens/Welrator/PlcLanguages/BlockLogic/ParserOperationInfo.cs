/*
 * Pairs an STL operator with the class of operand it takes, and classifies operators as jumps.
 * Jump detection works on the numeric order of the AwlOperator enum.
 */
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public struct ParserOperationInfo
    {
        #region Constructors

        public ParserOperationInfo(AwlOperator Oprt, ParserOperandClass OperandSet)
        {
            Operation = Oprt;
            this.OperandSet = OperandSet;
        }

        #endregion

        #region Public Static Methods

        public static bool IsJump(AwlOperator Oprt)
        {
            // True for every operator from JU through JBI inclusive, since the range test uses
            // enum order, and also for Undefined.
            return ((Oprt >= AwlOperator.JU && Oprt <= AwlOperator.JBI) || Oprt == AwlOperator.Undefined);
        }

        #endregion

        #region ParserOperationInfo Structure Properites

        /// <summary>
        /// This value specifies the operator that should be executed.
        /// </summary>
        public AwlOperator Operation { get;  }

        public ParserOperandClass OperandSet { get; set; }
        #endregion
    };
}
