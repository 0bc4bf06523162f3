/*
 * A mutable struct that pairs an address collision with its data address, returned in arrays by
 * the modify job's Append and the debug value's AppendJob.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

[PublicUse()]
public struct ModifyCollision
{
    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
        Justification = "Issue 1610264")]
    public AddressCollision collision;

    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
        Justification = "Issue 1610264")]
    public IDebugDataAddress address;
}
