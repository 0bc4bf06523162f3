#region Usings

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.PLInterface;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Implements the <see cref="IPlusStatementInfo"/> interface.
    /// </summary>
    internal class PlusStatementInfo : IPlusStatementInfo
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlusStatementInfo"/> class.
        /// </summary>
        internal PlusStatementInfo()
        {
        }

        /// <summary>
        /// Constructor used to initialize a <see cref="PlusStatementInfo"/> instance from <see cref="PlusOperationInfoFactory"/>
        /// </summary>
        internal PlusStatementInfo(PlusOperator operation, int operandCount, int typeCount, bool hasCallInfo, bool hasMultipleParameter, IPlusParameterInfo[] paramInfo)
        {
            Operation = operation;
            OperandCount = operandCount;
            TypeCount = typeCount;
            HasCallInfo = hasCallInfo;
            HasMultipleParameter = hasMultipleParameter;
            ParameterInfos = paramInfo;
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Gets the OperandCount.
        /// </summary>
        public int OperandCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the TypeCount.
        /// </summary>
        public int TypeCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets dependency of the call Info.
        /// </summary>
        public bool HasCallInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the ability for multiple Parameters
        /// </summary>
        public bool HasMultipleParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the IPlusParameterInfo
        /// </summary>
        public IPlusParameterInfo[] ParameterInfos
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the operation.
        /// </summary>
        public PlusOperator Operation
        {
            get;
            private set;
        }

        #endregion

        #region Methods
        public IPlusParameterInfo GetOperandInfo(int operandNumber)
        {
            IPlusParameterInfo paraInfo = null;
            int count = 0;
            // Only Parameter entries are counted, so operand numbers index Parameter entries only.
            for (int i = 0; i < ParameterInfos.Length; i++)
            {
                if (ParameterInfos[i].Type == PlusParamType.Parameter)
                {
                    paraInfo = ParameterInfos[i];
                    if (count == operandNumber)
                        break;
                    count++;
                }
            }
            // Numbers past the last Parameter are accepted only for multi-parameter operators,
            // which get the last Parameter info; a number equal to count still passes and returns
            // the last Parameter.
            if (operandNumber > count && !HasMultipleParameter)
            {
                throw new PlusExpandException("Requested operand number does not exist.");
            }
            return paraInfo;
        }
        #endregion
    }
}
