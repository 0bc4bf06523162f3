namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>The kind of node a physical address belongs to.</summary>
    public enum PhysicalAddressNodeType
    {
        Unknown,
        DP_Module
    }
}
