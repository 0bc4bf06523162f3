namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Common.Utils.Tia_Ambient
{
    /// <summary>
    /// The CPU's default software unit, a software unit of its own (CpuSwUnit; its callers take it as an ISwUnit).
    /// </summary>
    public interface ICpuSwUnit : Siemens.Welrator.Safety.Interface.SwUnit.ISwUnit
    {
    }
}
