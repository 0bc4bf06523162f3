namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Common.Utils.Tia_Ambient
{
    public interface ICpuSwUnit
    {
    }
}
