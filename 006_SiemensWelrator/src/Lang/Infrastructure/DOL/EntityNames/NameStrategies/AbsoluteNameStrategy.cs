using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies
{
    /// <summary>
    /// Name strategy for the absolute base name of the block. Including the (optional) namespace.
    /// </summary>
    /// <seealso cref="Siemens.Simatic.Lang.Infrastructure.DOL.EntityNames.NameStrategies.INameStrategy" />
    internal class AbsoluteNameStrategy : INameStrategy
    {
        /// <summary>
        /// The IEC PLC object to build the name of.
        /// </summary>
        private readonly IIECPLObject m_IecplObject;

        /// <summary>
        /// The DAC entity name provider used for accessing general entity information.
        /// </summary>
        private readonly IDacEntityNameProvider m_DacEntityNameProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbsoluteNameStrategy" /> class.
        /// </summary>
        /// <param name="iecplObject">The IEC PLC object to build the name for.</param>
        /// <param name="dacEntityNameProvider">The DAC entity name provider.</param>
        /// <exception cref="ArgumentNullException">The constructor parameter <paramref name="iecplObject" /> is null.
        /// The constructor parameter <paramref name="dacEntityNameProvider" /> is null.</exception>
        public AbsoluteNameStrategy(IIECPLObject iecplObject, IDacEntityNameProvider dacEntityNameProvider)
        {
            // Both arguments are checked before use, so GetName never has to guard against a
            // missing object or provider.
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }

            m_IecplObject = iecplObject;

            if (dacEntityNameProvider == null)
            {
                throw new ArgumentNullException("dacEntityNameProvider");
            }

            m_DacEntityNameProvider = dacEntityNameProvider;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns>
        /// The name based on the given strategy.
        /// </returns>
        public MultiLanguageString GetName()
        {
            // Data-block classes yield null rather than an absolute name, so callers must treat a
            // null result as "no absolute name to show" for these block kinds.
            BlockClass blockType = m_IecplObject.Blocktype;

            // Only these four data-block classes are excluded; every other block class, including
            // plain Data and DataType, falls through to the absolute name.
            if (blockType == BlockClass.DataDB || blockType == BlockClass.DataDBArray || blockType == BlockClass.DataStructDB || blockType == BlockClass.DataFormattedStructDB)
            {
                return null;
            }

            // The absolute name, including any namespace, comes from the shared utility, so this
            // strategy adds no formatting of its own.
            return IecplUtilities.GetAbsoluteName(m_IecplObject);
        }
    }
}
