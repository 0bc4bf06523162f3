namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    public interface IBlockCandidateFinder
    {
    }
}
