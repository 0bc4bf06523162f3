using Siemens.Automation.Openness.ObjectModel;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for an attribute that is added dynamically.
    /// </summary>
    [PublicUse]
    public interface IDynamicAttribute : IAttributeSimple, IAttributePropertyAdapter, IAttribute, IAttributeReadAccess, IAttributeWriteAccess, ISimpleTypes, IAttributeServiceProvider
    {
        /// <summary>
        /// Gets the name of the dynamic attribute including its prefix.
        /// </summary>
        string DynamicAttributeNameWithPrefix { get; }

        /// <summary>
        /// Determines whether the given attribute name denotes a dynamic attribute.
        /// </summary>
        /// <param name="attributeName">The attribute name.</param>
        /// <returns>True if the attribute is dynamic, false otherwise.</returns>
        bool IsDynamicAttribute(string attributeName);

        /// <summary>
        /// Sets the type converter used for the attribute value.
        /// </summary>
        /// <param name="typeConverter">The type converter.</param>
        void SetTypeConverter(TypeConverter typeConverter);
    }
}
