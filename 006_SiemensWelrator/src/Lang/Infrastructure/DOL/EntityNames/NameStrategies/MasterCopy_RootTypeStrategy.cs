using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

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
    internal class MasterCopy_RootTypeStrategy : INameStrategy
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns>The name based on the given strategy.</returns>
        public MultiLanguageString GetName()
        {
            // Always the same localized suffix, resolved from the resource key only when the
            // string is displayed, so the resources must be registered beforehand as described
            // above.
            return new MultiLanguageString("CompareMasterCopySuffix", typeof(GeneralResources));
        }
    }
}
