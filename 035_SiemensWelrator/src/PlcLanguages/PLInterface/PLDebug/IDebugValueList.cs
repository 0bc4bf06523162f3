using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// Forward cursor over debug values; call SetToFirst before the first GetNext.
/// </summary>
[PublicUse()]
public interface IDebugValueList : IDisposable
{
    int GetSize();

    /// <summary>
    /// Positions the enumerator at the first element
    /// </summary>
    void SetToFirst();

    /// <summary>
    /// Returns null once the end of the list has been passed.
    /// </summary>
    IDebugValue GetNext();
};
