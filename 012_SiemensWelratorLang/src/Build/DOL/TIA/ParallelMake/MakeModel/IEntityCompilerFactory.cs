namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel
{
    /// <summary>
    /// The entity compiler factory, as its users call it.
    /// </summary>
    public interface IEntityCompilerFactory
    {
    }
}
