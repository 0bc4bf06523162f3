using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies
{
    /// <summary>
    /// Implementation of the INameStrategy interface with the intention to deliver the a name for a type in working state.
    /// Name [Namespace]
    /// </summary>
    /// <seealso cref="Siemens.Simatic.Lang.Infrastructure.DOL.EntityNames.NameStrategies.INameStrategy" />
    internal class VersionedType_NameStrategy : INameStrategy
    {
        /// <summary>
        /// The IEC PLC object to build the name of.
        /// </summary>
        private readonly IIECPLObject m_IecplObject;

        /// <summary>
        /// DACVersionedType object
        /// </summary>
        private readonly IDacVersionedType m_DacVersionedType;

        /// <summary>
        /// Initializes a new instance of the <see cref="VersionedType_NameStrategy" /> class.
        /// </summary>
        /// <param name="iecplObject">The iecplObject.</param>
        /// <param name="dacVersionedType">The dac versioned type.</param>
        /// <exception cref="ArgumentNullException">
        /// The constructor parameter <paramref name="iecplObject" /> is null.
        /// The constructor parameter <paramref name="dacVersionedType" /> is null.
        /// </exception>
        public VersionedType_NameStrategy(IIECPLObject iecplObject, IDacVersionedType dacVersionedType)
        {
            // Both arguments must be non-null since GetName reads from each.
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }

            m_IecplObject = iecplObject;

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
            // The block's name is the fallback when the versioned type has no name.
            MultiLanguageString name = m_IecplObject.Name;
            MultiLanguageString defaultName = m_DacVersionedType.GetNameOfVersionObject();
            MultiLanguageString defaultNamespace = m_DacVersionedType.GetNamespaceOfVersionObject();

            // Set default name if it exists
            name = string.IsNullOrEmpty(defaultName?.ToString()) ? name : defaultName;

            // with namespace
            if (!string.IsNullOrEmpty(defaultNamespace?.ToString()))
            {
                // Formatting yields a plain string "Name [Namespace]", for example "Pump
                // [Lib.Types]"; with no namespace the name is returned unchanged.
                return string.Format("{0} [{1}]", name, defaultNamespace);
            }

            // without namespace
            return name;
        }
    }
}
