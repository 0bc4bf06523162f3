namespace Siemens.Welrator.Safety
{
    public interface IBlockCalculatableFunctionalElement
    {
    }
}
