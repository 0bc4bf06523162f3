namespace Siemens.Welrator.Safety.Interface.FOM
{
    public interface IFFunction : IFCodeBlock
    {
    }
}
