using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies
{
    /// <summary>
    /// Name strategy for a block path with its offline state.
    /// </summary>
    internal class VersionedType_VersionStrategy : INameStrategy
    {
        /// <summary>
        /// DACVersionedType object
        /// </summary>
        private readonly IDacVersionedType m_DacVersionedType;

        /// <summary>
        /// Initializes a new instance of the <see cref="VersionedType_VersionStrategy" /> class.
        /// </summary>
        /// <param name="iecplObject">The iecplObject.</param>
        /// <param name="dacVersionedType">The dac versioned type.</param>
        /// <exception cref="ArgumentNullException">
        /// The constructor parameter <paramref name="dacVersionedType" /> is null.
        /// </exception>
        public VersionedType_VersionStrategy(IIECPLObject iecplObject, IDacVersionedType dacVersionedType)
        {
            // Only the versioned type is checked and stored; the block argument is never used
            // here.
            if (dacVersionedType == null)
            {
                throw new ArgumentNullException("dacVersionedType");
            }

            m_DacVersionedType = dacVersionedType;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns>
        /// The name based on the given strategy.
        /// </returns>
        public MultiLanguageString GetName()
        {
            MultiLanguageString version = m_DacVersionedType.GetVersion();
            MultiLanguageString inTestExtension = m_DacVersionedType.TypeInWorkExtension;

            // only for not empty version nummers
            if (version == null)
            {
                return null;
            }

            // The in-work marker is added only when the type is in work and the extension text is
            // non-empty; otherwise the plain bracketed form is used.
            if (m_DacVersionedType.IsTypeAndTypeIsInWork())
            {
                if (!string.IsNullOrEmpty(inTestExtension?.ToString()))
                {
                    // Example: version 2.0 in work gives " [2.0 " + extension + "]".
                    return new MultiLanguageString(" [{0} ", version) + inTestExtension + new MultiLanguageString("]");
                }
            }

            return new MultiLanguageString(" [{0}]", version);
        }
    }
}
