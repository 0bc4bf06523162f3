namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Constants
{
    /// <summary>
    /// Provide details about the Proxy Attribute
    /// </summary>
    internal struct AttributeDetails
    {
        /// <summary>
        ///    Name of the Source attribute
        /// </summary>
        private string m_SourceAttributeName;

        /// <summary>
        ///    Name of the Target attribute
        /// </summary>
        private string m_TargetAttributeName;

        /// <summary>
        ///    Data type of the attribute
        /// </summary>
        private string m_AttributeDataType;
        /// <summary>
        ///    Flag to indicate if attribute needs to be searched in submodule
        /// </summary>
        private bool m_IsSearchInSubmodule;

        /// <summary>
        ///    Flag to indicate if bus addresses of the module need to be updated
        /// </summary>
        private bool m_IsUpdateBusAddresses;

        /// <summary>
        /// Get the name of the source attribute
        /// </summary>
        internal string SourceAttributeName
        {
            // Each AttributeDetails value is immutable after construction, because every field is
            // only set by a constructor.
            get { return m_SourceAttributeName; }
        }

        /// <summary>
        /// Get the name of the target attribute
        /// </summary>
        internal string TargetAttributeName
        {
            get { return m_TargetAttributeName; }
        }

        /// <summary>
        /// Get the data type of the attribute
        /// </summary>
        internal string AttributeDataType
        {
            get { return m_AttributeDataType; }
        }
        /// <summary>
        /// Gets a value indicating if attribute needs to be searched in submodule
        /// </summary>
        internal bool IsSearchInSubmodule
        {
            get { return m_IsSearchInSubmodule; }
        }

        /// <summary>
        /// Gets a value indicating whether bus addresses of the module need to be updated
        /// </summary>
        internal bool IsUpdateBusAddresses
        {
            get { return m_IsUpdateBusAddresses; }
        }

        /// <summary>
        /// Contructor 
        /// </summary>
        /// <param name="sourceAttributeName">source attributename in the module</param>
        /// <param name="attributeDataType">attribute datatype</param>
        internal AttributeDetails(string sourceAttributeName, string attributeDataType)
        {
            // The target name equals the source name here, so the attribute keeps its name when
            // carried over.
            m_SourceAttributeName = sourceAttributeName;
            m_TargetAttributeName = sourceAttributeName;
            m_AttributeDataType = attributeDataType;
            // A struct constructor must assign every field, so the flags are set to false
            // explicitly.
            m_IsSearchInSubmodule = false;
            m_IsUpdateBusAddresses = false;
        }

        /// <summary>
        /// Contructor 
        /// </summary>
        /// <param name="sourceAttributeName">source attributename in the module</param>
        /// <param name="targetAttributeName">target attributename in the module</param>
        /// <param name="attributeDataType">attribute datatype</param>
        internal AttributeDetails(string sourceAttributeName, string targetAttributeName, string attributeDataType)
        {
            m_SourceAttributeName = sourceAttributeName;
            m_TargetAttributeName = targetAttributeName;
            m_AttributeDataType = attributeDataType;
            m_IsSearchInSubmodule = false;
            m_IsUpdateBusAddresses = false;
        }
        /// <summary>
        /// Contructor 
        /// </summary>
        /// <param name="sourceAttributeName">source attributename in the module</param>
        /// <param name="targetAttributeName">target attributename in the module</param>
        /// <param name="attributeDataType">attribute datatype</param>
        /// <param name="isSearchInSubmodule">Source attribute needs to be searched in Submodule or not</param>
        internal AttributeDetails(string sourceAttributeName, string targetAttributeName, string attributeDataType, bool isSearchInSubmodule)
        {
            m_SourceAttributeName = sourceAttributeName;
            m_TargetAttributeName = targetAttributeName;
            m_AttributeDataType = attributeDataType;
            m_IsSearchInSubmodule = isSearchInSubmodule;
            m_IsUpdateBusAddresses = false;
        }

        /// <summary>
        /// Contructor 
        /// </summary>
        /// <param name="sourceAttributeName">source attributename in the module</param>
        /// <param name="attributeDataType">attribute datatype</param>
        /// <param name="isUpdateBusAddresses">Source attribute needs to be updated for bus addresses or not</param>
        internal AttributeDetails(string sourceAttributeName, string attributeDataType, bool isUpdateBusAddresses = false)
        {
            m_SourceAttributeName = sourceAttributeName;
            m_TargetAttributeName = sourceAttributeName;
            // Only this overload can set the bus address flag, and it always leaves
            // IsSearchInSubmodule false.
            m_IsUpdateBusAddresses = isUpdateBusAddresses;
            m_AttributeDataType = attributeDataType;
            m_IsSearchInSubmodule = false;
        }
    }
}
