using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
namespace Siemens.Welrator.Lang.Infrastructure.DOLInternal.EntityNames;

/// <summary>
/// This interface creates instance of <see cref="T:Siemens.Simatic.Lang.Infrastructure.DOLInternal.EntityNames.IEntityNameProvider"/>.
/// </summary>
public interface IEntityNameProviderFactory
{
    /// <summary>
    /// Retrieves an instance of <see cref="IEntityNameProvider"/>.
    /// </summary>
    /// <param name="getIecplObject">getter for iecplObject</param>
    /// <returns>An instance of <see cref="IEntityNameProvider"/>.</returns>
    IEntityNameProvider GetEntityNameProvider(Func<IIECPLObject> getIecplObject);

    /// <summary>
    /// Creates an instance of <see cref="IEntityNameProvider"/>.
    /// </summary>
    /// <param name="iecplObject">An instance of <see cref="IIECPLObject"/> upon which all naming properties will be based.</param>
    /// <returns>An instance of <see cref="IEntityNameProvider"/> that is based on the passed <paramref name="iecplObject"/>.</returns>
    IEntityNameProvider CreateEntityNameProvider(IIECPLObject iecplObject);
}
