using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// One code position inside a watch job; dispose it when it is no longer needed.
/// </summary>
[PublicUse()]
public interface IDebugWatchPoint : IDisposable
{
    IDebugWatchJob Job { get; }

    /// <summary>
    /// Removes the watchpoint from its job; Job no longer refers to that job afterwards.
    /// </summary>
    void Detach();

    /// <summary> Appends a DataAdress to a watchpoint. If the code address does not refer to a valid instruction,
    /// an invalid value is returned. The returned value can be used to specify the registers that 
    /// should be read when the watchpoint is reached.
    /// </summary>
    /// <param name="address">Data address.</param>
    /// <returns>
    /// Returns the value that has been appended, or an invalid value in the case of an error.
    /// </returns>
    [Obsolete("will be removed in V14, use AppendDataAddress(IDebugDataAddress, out IDebugValue) instead")]
    IDebugValue AppendDataAddress(IDebugDataAddress address);

    AppendJobResult AppendDataAddress(IDebugDataAddress address,
        out IDebugValue debugValue);

    [Obsolete("will be removed in V14")]
    RegisterMask Mask { get; set; }

    /// <summary>
    /// Returns the value for exactly one register bit of RegisterMask.
    /// </summary>
    IDebugValue GetRegister(RegisterMask register);

    IDebugCodeAddress CodeAddress { get; }
};
