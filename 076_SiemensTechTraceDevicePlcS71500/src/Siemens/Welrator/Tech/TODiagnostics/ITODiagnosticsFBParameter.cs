namespace Siemens.Welrator.Tech.TODiagnostics
{
    /// <summary>A parameter of a motion control command: its name, value as text and data type.</summary>
    public interface ITODiagnosticsFBParameter
    {
        string Name { get; }
        string Value { get; }
        string DataType { get; }
        bool Changed { get; }
        bool IsDefaultValue { get; }
    }
}
