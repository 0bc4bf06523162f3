using Siemens.Welrator.Lang.PLInterface;

namespace Siemens.Welrator.Rse.Interfaces.StlStructures
{
    /// <summary>
    /// Represents data of a single block parameter
    /// </summary>
    public class SingleUserBlockParameterData
    {
        /// <summary>
        /// the logical variable key
        /// </summary>
        private VariableLogicalKey m_BlockVariableLogicalKey;

        /// <summary>
        /// varname of the variable
        /// </summary>
        private string m_VariableName;

        /// <summary>
        /// datatype of the variable
        /// </summary>
        private string m_VariableType;

        /// <summary>
        /// must be false, if this function-number is not used to generate an alarm-interface
        /// </summary>
        private bool m_IsUsed;

        /// <summary>
        /// textual description of this variable
        /// </summary>
        private string m_Comment;

        /// <summary>
        /// initial value for this variable
        /// </summary>
        private string m_InitialValue;

        /// <summary>
        /// the block number of the user fb
        /// </summary>
        private int m_UserBlockFBNumber;

        /// <summary>
        /// indicates if this variable is used for interface generation
        /// </summary>
        private bool m_DataUsedForInterfaceGeneration;

        /// <summary>
        /// varname of the variable
        /// </summary>
        public string VariableName
        {
           
            set
            {
                m_VariableName = value;
            }
            get
            {
                return m_VariableName;
            }
        }

        /// <summary>
        /// must be false, if this function-number is not used to generate an alarm-interface
        /// </summary>
        public bool IsUsed
        {
           
            set
            {
                m_IsUsed = value;
            }
            get
            {
                return m_IsUsed;
            }
        }

        /// <summary>
        /// textual description of this variable
        /// </summary>
        public string Comment
        {
            set
            {
                m_Comment = value;
            }
            get
            {
                return m_Comment;
            }
        }

        /// <summary>
        /// datatype of the variable
        /// </summary>
        public string VariableType
        {
            set
            {
                m_VariableType = value;
            }
            get
            {
                return m_VariableType;
            }
        }

        /// <summary>
        /// the logical variable key
        /// </summary>
        public VariableLogicalKey VarLogicalKey
        {
            set
            {
                m_BlockVariableLogicalKey = value;
            }
            get
            {
                return m_BlockVariableLogicalKey;
            }
        }

        /// <summary>
        /// initial value for this variable
        /// </summary>
        public string InitialValue
        {
            set
            {
                m_InitialValue = value;
            }
            get
            {
                return m_InitialValue;
            }
        }

        /// <summary>
        /// the block number of the user fb
        /// </summary>
        public int UserBlockFBNumber
        {
            set
            {
                m_UserBlockFBNumber = value;
            }
            get
            {
                return m_UserBlockFBNumber;
            }
        }

        /// <summary>
        /// indicates if this variable is used for interface generation
        /// </summary>
        public bool DataUsedForInterfaceGeneration
        {
            set
            {
                m_DataUsedForInterfaceGeneration = value;
            }
            get
            {
                return m_DataUsedForInterfaceGeneration;
            }
        }

        /// <summary>
        /// empty cosntructor
        /// </summary>
        public SingleUserBlockParameterData()
        {
            // The defaults are the EMPTY logical key, empty strings and FB number -1, which are
            // the values a caller can test for an unset parameter.
            m_BlockVariableLogicalKey = VariableLogicalKey.IDSANWBAUSTEMPTY;
            m_VariableName = "";
            m_IsUsed = false;
            m_Comment = "";
            m_VariableType = "";
            m_UserBlockFBNumber = -1;
            // InitialValue is left null here, unlike the other string fields.
            m_DataUsedForInterfaceGeneration = false;
        }

#pragma warning disable CS1573
        ///NO_STL_EXCLUDE_BEGIN
        ///NO_RSE_INTERFACE_EXCLUDE_BEGIN
        /// <summary>
        /// constructor with parameter
        /// </summary>
        public SingleUserBlockParameterData(
            bool isUsed,
            string variableIdentifier,
            string variableType,
            string comment,
            VariableLogicalKey blockVariableLogicalKey,
           int userBlockFBNumber)
        {
            // This constructor leaves DataUsedForInterfaceGeneration false and InitialValue null.
            // The caller must set them afterwards if they are needed.
            m_VariableName = variableIdentifier;
            m_IsUsed = isUsed;
            m_Comment = comment;
            m_VariableType = variableType;
            m_BlockVariableLogicalKey = blockVariableLogicalKey;
            m_UserBlockFBNumber = userBlockFBNumber;
        }
        ///NO_RSE_INTERFACE_EXCLUDE_END
        ///NO_STL_EXCLUDE_END
#pragma warning restore CS1573
    }
}
