namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>A parameter that a node of the system diagnosis graph holds for its instance (e.g. its virtual addresses).</summary>
    public abstract class InstanceParameter
    {
    }
}
