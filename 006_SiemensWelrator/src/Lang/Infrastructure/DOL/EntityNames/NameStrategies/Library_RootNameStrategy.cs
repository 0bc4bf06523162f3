using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies
{
    /// <summary>
    /// Name strategy for library root - standard or project library
    /// </summary>
    /// <seealso cref="Siemens.Simatic.Lang.Infrastructure.DOL.EntityNames.NameStrategies.INameStrategy" />
    
    internal class Library_RootNameStrategy : INameStrategy
    {
        /// <summary>
        /// The IEC PLC object to build the name of.
        /// </summary>
        private readonly IIECPLObject m_Block;

        /// <summary>
        /// The DAC library to determine if the library is inside a project library or not
        /// </summary>
        private readonly IDacLibrary m_DacLibrary;

        /// <summary>
        /// Initializes a new instance of the <see cref="Library_RootNameStrategy" /> class.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="dacLibrary">The DAC library.</param>
        /// <exception cref="ArgumentNullException">
        /// The constructor parameter <paramref name="block" /> is null.
        /// The constructor parameter <paramref name="dacLibrary" /> is null.</exception>
        public Library_RootNameStrategy(IIECPLObject block, IDacLibrary dacLibrary)
        {
            // Block is checked and stored though GetName reads only the library, keeping the
            // constructor contract the same as the sibling strategies.
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            m_Block = block;

            if (dacLibrary == null)
            {
                throw new ArgumentNullException("dacLibrary");
            }

            m_DacLibrary = dacLibrary;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns>
        /// The name based on the given strategy.
        /// </returns>
        public MultiLanguageString GetName()
        {
            // A project library gets a fixed localized label, while a global library reports its
            // own root name; only the project-library case is resolved from resources.
            return m_DacLibrary.IsInProjectLib() ? new MultiLanguageString("CompareProjectLibPrefix", typeof(GeneralResources)) : m_DacLibrary.GetNameOfGlobalLibraryRoot();
        }
    }
}
