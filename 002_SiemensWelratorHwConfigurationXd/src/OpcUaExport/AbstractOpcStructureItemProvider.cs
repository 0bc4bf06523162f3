using Siemens.Automation.Basics.Browsing;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Subclasses walk the root browsable and return the filled item handler from Collect.
    /// </summary>
    internal abstract class AbstractOpcStructureItemProvider
    {
        /// <summary>
        /// The browsable root item that is used for extracting all Items to be handled
        /// </summary>
        private IBrowsable m_RootBrowsable = null;

        /// <summary>
        /// Collects the structure items below the root browsable.
        /// </summary>
        /// <returns></returns>
        public abstract IOpcStructureItemHandler Collect();

        /// <summary>
        /// The Structure item root that is used to extract all information
        /// </summary>
        protected IBrowsable RootBrowsable
        {
            get
            {
                return m_RootBrowsable;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AbstractOpcStructureItemProvider(IBrowsable rootBrowsable)
        {
            // The root is required at construction, so subclasses can use RootBrowsable without a
            // null check.
            if (rootBrowsable == null)
            {
                throw new ArgumentNullException("rootBrowsable");
            }

            m_RootBrowsable = rootBrowsable;
        }
    }
}
