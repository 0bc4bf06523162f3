namespace Siemens.Welrator.Safety.Editors.BlockFilterService
{
    public interface ICompareBlockFilter
    {
    }
}
