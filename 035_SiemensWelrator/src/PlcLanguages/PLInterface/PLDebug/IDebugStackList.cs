/*
 * Declares a disposable reader over stack data with a cursor. SetToFirst resets the position. Each
 * GetNext method fills its out parameters with one element of its stack kind and returns a bool,
 * while Size gives a count.
 */
using System;
using System.Collections;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

[PublicUse()]
public interface IDebugStackList : IDisposable
{
    int Size { get; }

    void SetToFirst();

    /// <summary>
    /// Takes an explicit position instead of relying on the cursor that the GetNext methods use.
    /// </summary>
    bool GetPriorityClassElement(int pos, out int priorityClassNumber);

    bool GetNextStartInfoElement(out EventClass eventClass, out EventIdentifier eventIdentifier, out int eventNumber,
        out int priorityClassNumber, out int obNumber, out byte dataIdentifier1, out byte dataIdentifier2,
        out ushort[] additionalInfo);

    bool GetNextUStackElement(out ushort[] generalValues, out BlockClass blockType, out int blockNumber,
        out int offset, out int synchroErrorEvents);

    bool GetNextBStackElement(out int priorityClassNumber, out BlockClass blockType, out int blockNumber,
        out int offset, out BlockClass dataBlock1, out BlockClass dataBlock2, out int dataBlockNumber1,
        out int dataBlockNumber2);

    /// <summary>
    /// Does not consider the total length of the L stack.
    /// </summary>
    bool GetNextLStackElement(out BlockClass blockType, out int blockNumber, out int offset, out int localdataCount,
        out byte[] localDataBytes);

    /// <summary>
    /// Overloads the L stack read and returns the element as one object instead of separate out
    /// values.
    /// </summary>
    IDebugLStackElement GetNextLStackElement();

    bool GetStackElement(out BlockClass blockType, out int blockNumber, out int instruction);

    bool GetInterruptStackElement(out int obNumber, out int coreNumber);

    /// <summary>
    /// Returns the call stack as a non-generic IList, so its elements come back as object and must
    /// be cast.
    /// </summary>
    bool GetCombinedStackElement(out IList callStackList, out int obNumber, out int coreNumber);
}
