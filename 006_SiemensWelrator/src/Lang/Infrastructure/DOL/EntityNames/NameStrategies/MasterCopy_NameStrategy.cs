using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies
{
    /// <summary>
    /// Implementation of the INameStrategy interface with the intention to deliver the a name for a MasterCopy with the type MastercopyType.
    /// [Namespace] MasterCopySuffix
    /// </summary>
    /// <seealso cref="Siemens.Simatic.Lang.Infrastructure.DOL.EntityNames.NameStrategies.INameStrategy" />
    internal class MasterCopy_NameStrategy : INameStrategy
    {
        /// <summary>
        /// The IEC PLC object to build the name of.
        /// </summary>
        private readonly IIECPLObject m_Block;

        /// <summary>
        /// DACMasterCopy object
        /// </summary>
        private readonly IDacMasterCopy m_DacMasterCopy;

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterCopy_NameStrategy" /> class.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="dacMasterCopy">The DAC MasterCopy.</param>
        /// <exception cref="ArgumentNullException">
        /// The constructor parameter <paramref name="block" /> is null.
        /// The constructor parameter <paramref name="dacMasterCopy" /> is null.
        /// </exception>
        public MasterCopy_NameStrategy(IIECPLObject block, IDacMasterCopy dacMasterCopy)
        {
            // Both arguments must be non-null because GetName reads from the block and from the
            // master copy.
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            m_Block = block;

            if (dacMasterCopy == null)
            {
                throw new ArgumentNullException("dacMasterCopy");
            }

            m_DacMasterCopy = dacMasterCopy;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns>
        /// The name based on the given strategy.
        /// </returns>
        public MultiLanguageString GetName()
        {
            // Starts from the block's own name, which stays the result when the master copy holds
            // no name of its own.
            MultiLanguageString name = m_Block.Name;
            MultiLanguageString defaultName = m_DacMasterCopy.GetNameOfMasterCopyDataIfExists();
            MultiLanguageString defaultNamespace = m_DacMasterCopy.GetNamespaceOfMasterCopyDataIfExists();

            // Set default name if it exists
            name = string.IsNullOrEmpty(defaultName?.ToString()) ? name : defaultName;

            // with namespace
            if (!string.IsNullOrEmpty(defaultNamespace?.ToString()))
            {
                // Formatting turns the name into a plain string of the form "Name [Namespace]",
                // for example "Motor [Plant.Drives]"; the namespace is appended only when
                // non-empty.
                return string.Format("{0} [{1}]", name, defaultNamespace);
            }

            // without namespace
            return name;
        }
    }
}
