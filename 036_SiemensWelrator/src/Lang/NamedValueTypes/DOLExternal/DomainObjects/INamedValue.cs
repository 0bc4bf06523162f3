namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects
{
    /// <summary>A named value of a named value type: its name, comment and value.</summary>
    public interface INamedValue
    {
        string Name { get; }

        string Comment { get; }

        /// <summary>The named value type the value belongs to.</summary>
        INamedValueType NamedValueType { get; }

        Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.IConstantValueInfo Value { get; }
    }
}
