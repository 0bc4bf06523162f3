using Siemens.Welrator.HwConfiguration.BusinessLogic.IPI;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    /// <summary>
    /// Implements the common getters and setters for access of attributes of a HWCN node.
    /// </summary>
    internal class HwcnNodeAttributes : IIpiHwcnNodeAttributes
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HwcnNodeAttributes"/> class.
        /// </summary>
        internal HwcnNodeAttributes()
        {
            // The dictionary starts empty and non-null. The setter below replaces the whole
            // instance and shares the caller's reference.
            m_Attributes = new Dictionary<string, object>();
        }

        private Dictionary<string, object> m_Attributes;
        /// <summary>
        /// Gets or sets the attributes data as known from classic configuration.
        /// </summary>
        public Dictionary<string, object> Attributes { get => m_Attributes; set => m_Attributes = value; }
    }
}
