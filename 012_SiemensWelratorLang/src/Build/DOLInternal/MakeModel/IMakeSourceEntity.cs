namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeModel
{
    using Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider;

    /// <summary>
    /// The make source entity, as its users call it.
    /// </summary>
    public interface IMakeSourceEntity
    {
        MakeEntityId Id { get; }

        MakeFingerprint ContentFingerprint { get; }

        bool IsInCompileScope { get; }
    }
}
