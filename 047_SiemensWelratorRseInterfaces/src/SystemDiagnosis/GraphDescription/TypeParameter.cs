namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>A parameter that a node of the system diagnosis graph holds for its type.</summary>
    public abstract class TypeParameter
    {
    }
}
