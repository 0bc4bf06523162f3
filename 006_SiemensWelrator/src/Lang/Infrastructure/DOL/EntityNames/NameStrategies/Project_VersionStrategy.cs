using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies
{
    /// <summary>
    /// Name strategy for a block path with its offline state.
    /// </summary>
    internal class Project_VersionStrategy : INameStrategy
    {
        /// <summary>
        /// The IEC PLC object to build the name of.
        /// </summary>
        private readonly IIECPLObject m_Block;

        /// <summary>
        /// The dac project
        /// </summary>
        private readonly IDacProject m_DacProject;
        /// <summary>
        /// Initializes a new instance of the <see cref="Project_VersionStrategy" /> class.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="dacProject">The dac project.</param>
        public Project_VersionStrategy(IIECPLObject block, IDacProject dacProject)
        {
            // Both arguments are required; the block gives the version and the project decides
            // whether it applies.
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            m_Block = block;
            if (dacProject == null)
            {
                throw new ArgumentNullException("dacProject");
            }

            m_DacProject = dacProject;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns>
        /// The name based on the given strategy.
        /// </returns>
        public MultiLanguageString GetName()
        {
            string version = null;
            // A version is read only for offline or reference projects; for other projects it
            // stays null, so nothing is shown.
            if (m_DacProject.IsOfflineProject() || m_DacProject.IsReferenceProject())
            {
                version = m_Block.LibraryTypeDisplayVersion;
            }

            // Null or empty version returns as is, letting the caller skip the version part.
            if (string.IsNullOrEmpty(version))
            {
                return version;
            }
            else
            {
                if (m_DacProject.IsTypeAndTypeIsInWork())
                {
                    MultiLanguageString inTestExtension = new MultiLanguageString("InTestNameExtension", "Siemens.Simatic.Lang.BlockLogic.dll", "Siemens.Simatic.PlcLanguages.BlockLogic.LibraryTypes.LibraryTypeHelper");
                    // A type in work gets the localized in-test marker inside the brackets, for
                    // example " [1.0.1 InTest]"; the leading space separates it from the name.
                    return new MultiLanguageString(" [{0} ", version) + inTestExtension + new MultiLanguageString("]");
                }
                else
                {
                    // Otherwise only the version in brackets with a leading space, for example "
                    // [1.0.1]".
                    return new MultiLanguageString(" [{0}]", version);
                }
            }
        }
    }
}
