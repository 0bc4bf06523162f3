namespace Siemens.Welrator.Safety.Interface.FOM.Compatibility
{
    public interface IFCpuComInstanceBlock
    {
    }
}
