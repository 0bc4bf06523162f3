using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.BlockLogic;
namespace Siemens.Welrator.Lang.Infrastructure.DOLInternal.EntityNames;

/// <summary>
/// This interface provides several variations of the names of an entity.
/// </summary>
public interface IEntityNameProvider
{
    /// <summary>
    /// Retrieves an instance of <see cref="MultiLanguageString"/> that represents the name of the entity.
    /// </summary>
    /// <returns>The name of the entity.</returns>
    MultiLanguageString GetName();

    /// <summary>
    /// Retrieves an instance of <see cref="MultiLanguageString"/> that represents the name path of the entity.
    /// </summary>
    /// <returns>The namepath of the entity.</returns>
    MultiLanguageString GetNamePath();

    /// <summary>
    /// Retrieves an instance of <see cref="MultiLanguageString"/> that represents the symbolic name of the entity.
    /// </summary>
    /// <returns>The symbolic name of the entity.</returns>
    MultiLanguageString GetSymbolicName();

    /// <summary>
    /// Retrieves an instance of <see cref="MultiLanguageString"/> that represents the absolute number and name of the entity.
    /// Example: "#10 (MyBlockName)"
    /// </summary>
    /// <returns>The absolute name of the entity.</returns>
    MultiLanguageString GetAbsoluteName();

    /// <summary>
    /// Event which is raised when any name related property has changed.
    /// </summary>
    event EventHandler<PropertyAdapterUpdateEventArgs> NameChanged;
}
