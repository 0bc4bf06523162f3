using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM.Storage;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;

/// <inheritdoc/>
internal class GlobalTreeStorage : IGlobalTreeStorage
{
    /// <inheritdoc/>
    public GlobalTreeStorage(IStorage<IGlobalEvtaLinndCallTreeStorage> globalEvtaLinndCallTreeStorage)
    {
        // The storage is kept exactly as passed, with no null check, and the property has only a
        // getter, so it cannot be replaced after construction.
        GlobalEvtaLinndCallTreeStorage = globalEvtaLinndCallTreeStorage;
    }

    /// <inheritdoc/>
    public bool Equals(IGlobalTreeStorage? other) =>
        other is not null && object.Equals(GlobalEvtaLinndCallTreeStorage, other.GlobalEvtaLinndCallTreeStorage);

    /// <inheritdoc/>
    public override bool Equals(object? obj) => Equals(obj as IGlobalTreeStorage);

    /// <inheritdoc/>
    public override int GetHashCode() => GlobalEvtaLinndCallTreeStorage?.GetHashCode() ?? 0;

    /// <inheritdoc/>
    public IStorage<IGlobalEvtaLinndCallTreeStorage> GlobalEvtaLinndCallTreeStorage { get; }
}
