/*
 * Holds one configuration object type's description: its type name, its version and an ordered
 * read-only list of properties.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

internal interface IMddPropertiesInternal
{
    string ConfigObjectTypeName { get; }
    DlcVersion ConfigObjectTypeVersion { get; }

    IReadOnlyList<MddPropertyInternal> Properties { get; }

    /// <summary>
    /// Looks up a single property value by name; the out value is nullable.
    /// </summary>
    bool TryGetValue(string propertyName, out string? propertyValue);
}
