/*
 * Holds the export data of one STL statement: operator, access, token and layout data, comments,
 * up to two operands, an optional label and optional call info. Label, operands and call info have
 * private setters, so they are written only through the Set methods and CreateCallInfo.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation
{
    using System;

    internal class StatementDataEOM : IStatementDataEOM
    {
        public IOperandDataEOM Label { get; private set; }

        public STLOperatorEOM STLOperator { get; set; }

        public STLAccessEOM Access { get; set; }

        public OperandRange Range { get; set; }

        public OperandWidth Width { get; set; }

        public TokenBase OperationToken { get; set; }

        public int UId { get; set; }

        public ISTLCallInfoDataEOM CallInfo { get; private set; }

        public IEnumerable<ICommentItemEOM> CommentArray { get; set; }

        public int CurrentTokenNumber { get; set; }

        public int[] NumberOfBlanks { get; set; }

        public IList<IOperandDataEOM> OperandsData { get; }

        public IOperandDataEOM FirstOperand { get; private set; }

        public IOperandDataEOM SecondOperand { get; private set; }

        public string LeftOperandTokenString { get; set; }

        public string AbsFirstOperandString { get; set; }

        public bool IsCompletionStateRange { get; set; }

        public StatementDataEOM()
        {
            OperandsData = new List<IOperandDataEOM>();
        }

        /// <summary>
        /// Call info is created at most once per statement. A second call throws instead of
        /// replacing the existing data.
        /// </summary>
        public ISTLCallInfoDataEOM CreateCallInfo()
        {
            if (CallInfo != null)
            {
                throw new InvalidOperationException("The CallInfo was already created for this Statement");
            }

            CallInfo = new STLCallInfoDataEOM();
            return CallInfo;
        }

        /// <summary>
        /// Each Set method replaces any earlier value. The first constructor argument marks the
        /// slot: 0 for the first operand, 1 for the second, -1 for the label.
        /// </summary>
        public void SetFirstOperand(int uid, IIdentDataEOM operandData)
        {
            FirstOperand = new OperandDataEOM(0, uid, operandData);
        }

        public void SetSecondOperand(int uid, IIdentDataEOM operandData)
        {
            SecondOperand = new OperandDataEOM(1, uid, operandData);
        }

        public void SetLabel(int uid, IIdentDataEOM labelData)
        {
            Label = new OperandDataEOM(-1, uid, labelData);
        }
    }
}
