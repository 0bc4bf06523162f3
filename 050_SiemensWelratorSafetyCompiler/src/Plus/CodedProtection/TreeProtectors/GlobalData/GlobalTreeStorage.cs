/*
 * Wraps one global and call tree storage handle behind IGlobalTreeStorage with value equality: two
 * instances are equal when their handles match under object.Equals, and the hash code comes from
 * the handle.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM.Storage;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;

/// <inheritdoc/>
internal class GlobalTreeStorage : IGlobalTreeStorage
{
    /// <inheritdoc/>
    public GlobalTreeStorage(IStorage<IGlobalAndCallTreeStorage> globalAndCallTreeStorage)
    {
        // The handle is kept without a null check, so two instances holding null compare equal and
        // both hash to 0.
        GlobalAndCallTreeStorage = globalAndCallTreeStorage;
    }

    /// <inheritdoc/>
    public bool Equals(IGlobalTreeStorage? other) =>
        other is not null && object.Equals(GlobalAndCallTreeStorage, other.GlobalAndCallTreeStorage);

    /// <inheritdoc/>
    public override bool Equals(object? obj) => Equals(obj as IGlobalTreeStorage);

    /// <inheritdoc/>
    public override int GetHashCode() => GlobalAndCallTreeStorage?.GetHashCode() ?? 0;

    /// <inheritdoc/>
    public IStorage<IGlobalAndCallTreeStorage> GlobalAndCallTreeStorage { get; }
}
