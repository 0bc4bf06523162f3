using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies
{
    /// <summary>
    /// Name strategy for the device name of a block.
    /// </summary>
    internal class Project_DeviceNameStrategy : INameStrategy
    {
        /// <summary>
        /// The IEC PLC object to build the name of.
        /// </summary>
        private readonly IIECPLObject m_Block;

        /// <summary>
        /// Initializes a new instance of the <see cref="Project_DeviceNameStrategy" /> class.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <exception cref="ArgumentNullException">
        /// The constructor parameter <paramref name="block" /> is null.</exception>
        public Project_DeviceNameStrategy(IIECPLObject block)
        {
            // The block is the only input; its PLC name is the device name.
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
            // No null check on PLC, so a block without a PLC throws here rather than returning
            // null.
            return m_Block.PLC.Name;
        }
    }
}
