using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies
{
    /// <summary>
    /// Name strategy for the unit prefix of a block.
    /// </summary>
    internal class Project_UnitPrefixStrategy : INameStrategy
    {
        /// <summary>
        /// The IEC PLC object to build the name of.
        /// </summary>
        private readonly IIECPLObject m_Block;

        /// <summary>
        /// Initializes a new instance of the <see cref="Project_UnitPrefixStrategy" /> class.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <exception cref="ArgumentNullException">
        /// The constructor parameter <paramref name="block"/> is null.
        /// </exception>
        public Project_UnitPrefixStrategy(IIECPLObject block)
        {
            // The block is the only source of the unit name.
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            m_Block = block;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns>
        /// The name based on the given strategy.
        /// </returns>
        public MultiLanguageString GetName()
        {
            // Starts empty so the result is never null, even when the block has no code element or
            // unit.
            string unitName = string.Empty;

            string unitNameFromUnitCode = m_Block.UnitCodeElement?.Unit?.Name;

            // A null or empty unit name leaves the empty default in place.
            if (!string.IsNullOrEmpty(unitNameFromUnitCode))
            {
                unitName = unitNameFromUnitCode;
            }

            return unitName;
        }
    }
}
