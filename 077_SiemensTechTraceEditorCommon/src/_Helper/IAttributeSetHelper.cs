using Siemens.Automation.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Provides access to the AttributeSets of a <see cref="ICoreObject"/>.
    /// </summary>
    interface IAttributeSetHelper
    {
        /// <summary>
        /// Gets the <see cref="IAttributeSet"/> for the given <see cref="ICoreObject"/>.
        /// </summary>
        /// <typeparam name="TAttributeSet">Used attributes set type which must be derived from <see cref="IAttributeSet"/>.</typeparam>
        /// <param name="coreObject"><see cref="ICoreObject"/>.</param>
        /// <returns>Specific <see cref="IAttributeSet"/>.</returns>
        TAttributeSet GetAttributeSet<TAttributeSet>(ICoreObject coreObject) where TAttributeSet : class, IAttributeSet;

        /// <summary>
        /// Gets the <see cref="IGenericAttributeSet"/> for <see cref="ICoreObject"/> given.
        /// </summary>
        /// <typeparam name="TAttributeSet">Used attributes set type which must be derived from <see cref="IAttributeSet"/>.</typeparam>
        /// <param name="coreObject"><see cref="ICoreObject"/>.</param>
        /// <returns>Specific <see cref="IAttributeSet"/>.</returns>
        IGenericAttributeSet GetGenericAttributeSet<TAttributeSet>(ICoreObject coreObject) where TAttributeSet : class, IGenericAttributeSet;
    }
}
