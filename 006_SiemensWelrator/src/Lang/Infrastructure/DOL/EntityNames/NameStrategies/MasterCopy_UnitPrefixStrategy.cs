using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies
{
    /// <summary>
    /// Implementation of the INameStrategy interface with the intention to deliver the unit prefix name of a MasterCopy.
    /// </summary>
    internal class MasterCopy_UnitPrefixStrategy : INameStrategy
    {
        /// <summary>
        /// DACMasterCopy object
        /// </summary>
        private readonly IDacMasterCopy m_DacMasterCopy;

        /// <summary>
        /// The IEC PLC object to build the name of.
        /// </summary>
        private readonly IIECPLObject m_Block;

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterCopy_UnitPrefixStrategy" /> class.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="dacMasterCopy">The DAC MasterCopy.</param>
        /// <exception cref="ArgumentNullException">
        /// The constructor parameter <paramref name="block" /> is null.
        /// The constructor parameter <paramref name="dacMasterCopy" /> is null.</exception>
        public MasterCopy_UnitPrefixStrategy(IIECPLObject block, IDacMasterCopy dacMasterCopy)
        {
            // Both arguments must be non-null; the master copy supplies the preferred unit name
            // and the block the fallback.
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
            // A unit name stored with the master copy takes precedence over the unit the block
            // belongs to.
            var prefixedUnitName = m_DacMasterCopy.GetNameOfUnitMasterCopy();

            if (!string.IsNullOrEmpty(prefixedUnitName))
            {
                return prefixedUnitName;
            }

            // Any missing link in the chain from code element to unit yields null, which is turned
            // into an empty string below.
            string unitName = m_Block.UnitCodeElement?.Unit?.Name;

            // Never returns null: a missing or empty unit name becomes an empty string.
            return string.IsNullOrEmpty(unitName) ? string.Empty : unitName;
        }
    }
}
