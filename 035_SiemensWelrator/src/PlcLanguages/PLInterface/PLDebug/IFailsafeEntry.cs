/*
 * Declares an entry with an operand address, a constant value and an untyped location, plus an
 * array of entries and a bool-returning AppendEntry.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

[PublicUse()]
public interface IFailsafeEntry
{
    IConstant Value { get; }
    IOperand Address { get; }

    object Location { get; }
    IFailsafeEntry[] ReplaceList { get; }

    bool AppendEntry(IOperand address,
        IConstant value,
        object location);
};
