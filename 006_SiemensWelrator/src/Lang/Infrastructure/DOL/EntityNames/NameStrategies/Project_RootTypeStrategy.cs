using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.DomainServices.ProgUnit;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies
{
    /// <summary>
    /// Implementation of the INameStrategy interface with the intention to deliver the type of a project.
    /// To access the translations stored in this assembly first of all register the resources.
    /// 
    /// Do the following steps:
    /// <code>
    ///     IConfigItemService service = DlcExtensions.GetService<IConfigItemService>(m_Block);
    ///     service.RegisterResourceManager(GeneralResources.ResourceManager, typeof(GeneralResources).Assembly);
    /// </code>
    /// 
    /// Now it is posible to create a MultiLanguageString with a valid namespace and resolve the localized string.
    /// 
    /// <code>
    ///     MultiLanguageString mls = MultiLanguageString(m_ResourceKey, Type type);
    ///     return mls;
    /// </code>
    /// 
    /// The translation could now be resolved if the MultiLanguageString get into a controll.
    /// </summary>
    /// <seealso cref="Siemens.Simatic.Lang.Infrastructure.DOL.EntityNames.NameStrategies.INameStrategy" />
    internal class Project_RootTypeStrategy : INameStrategy
    {
        /// <summary>
        /// The DAC project used to query some block-relevant data from the community if needed.
        /// </summary>
        private readonly IDacProject m_DacProject;

        /// <summary>
        /// Initializes a new instance of the <see cref="Project_RootTypeStrategy" /> class.
        /// </summary>
        /// <param name="dacProject">The DAC project.</param>
        /// <exception cref="ArgumentNullException">
        /// The constructor parameter <paramref name="dacProject" /> is null.
        /// </exception>
        public Project_RootTypeStrategy(IDacProject dacProject)
        {
            // The project is required because the suffix depends on its online state.
            if (dacProject == null)
            {
                throw new ArgumentNullException("dacProject");
            }

            m_DacProject = dacProject;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns>The name based on the given strategy.</returns>
        public MultiLanguageString GetName()
        {
            // An online project gets the online title suffix, and every other project gets the
            // offline suffix, including reference projects.
            if (m_DacProject.IsOnlineProject())
            {
                // Only resource keys are stored here; the text is localized later and needs the
                // resources registered as described above.
                return new MultiLanguageString("CompareOnlineTitleSuffix", typeof(GeneralResources));
            }

            return new MultiLanguageString("CompareOfflineTitleSuffix", typeof(GeneralResources));
        }
    }
}
