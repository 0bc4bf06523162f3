using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects
{
    /// <summary>
    /// The default value of a named value type: as written in its source, and as the constant value
    /// it stands for.
    /// </summary>
    public interface IDefaultValueInfo
    {
        string Source { get; }

        IConstantValueInfo Value { get; }
    }
}
