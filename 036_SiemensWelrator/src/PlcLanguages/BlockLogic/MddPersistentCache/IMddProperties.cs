using Siemens.Automation.Basics;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
    /// <summary>
    /// Hardware configuration properties of a controller target.
    /// </summary>
    public interface IMddProperties
    {
        /// <summary>
        /// Gets the names of all properties.
        /// </summary>
        IEnumerable<string> PropertyNames { get; }

        /// <summary>
        /// Gets the type name of the config object.
        /// </summary>
        string ConfigObjectTypeName { get; }

        /// <summary>
        /// Gets the type version of the config object.
        /// </summary>
        DlcVersion ConfigObjectTypeVersion { get; }

        /// <summary>
        /// Tries to get the property value as string.
        /// </summary>
        bool TryGetPropertyAsString(string propertyName, out string propertyValueAsString);

        /// <summary>
        /// Tries to get the property value.
        /// </summary>
        bool TryGetProperty<T>(string propertyName, out T propertyValue);

        /// <summary>
        /// Gets the property value or the default value if not available.
        /// </summary>
        T GetPropertyOrDefault<T>(string propertyName, T defaultValue = default(T));
    }
}
