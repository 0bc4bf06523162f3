namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>Whether a logical address is an input or an output (the numbers of RSEIOType, to which the RSE casts it).</summary>
    public enum IOType : ushort
    {
        Default = 0,
        Input,
        Output
    }
}
