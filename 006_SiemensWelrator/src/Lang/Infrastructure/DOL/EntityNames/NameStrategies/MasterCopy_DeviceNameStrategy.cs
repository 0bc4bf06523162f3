using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies
{
    /// <summary>
    /// Implementation of the INameStrategy interface with the intention to deliver the device name for a MasterCopy.
    /// </summary>
    /// <seealso cref="Siemens.Simatic.Lang.Infrastructure.DOL.EntityNames.NameStrategies.INameStrategy" />
    internal class MasterCopy_DeviceNameStrategy : INameStrategy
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
        /// Initializes a new instance of the <see cref="MasterCopy_DeviceNameStrategy"/> class.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="dacMasterCopy">The DAC MasterCopy.</param>
        /// <exception cref="ArgumentNullException">
        /// The constructor parameter <paramref name="block" /> is null.
        /// The constructor parameter <paramref name="dacMasterCopy" /> is null.
        /// </exception>
        public MasterCopy_DeviceNameStrategy(IIECPLObject block, IDacMasterCopy dacMasterCopy)
        {
            // Both arguments must be non-null; the block supplies the PLC name and the master copy
            // decides whether there is one.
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
        /// <returns>The name based on the given strategy.</returns>
        public MultiLanguageString GetName()
        {
            // Without device data the master copy has no device to name, so null is returned
            // instead of a PLC name.
            if (m_DacMasterCopy.HasDeviceData())
            {
                // returns device information
                return m_Block.PLC.Name;
            }

            return null;
        }
    }
}
