namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    /// <summary>
    /// The compile result synchronizer, as its users call it.
    /// </summary>
    public interface ICompileResultSynchronizer
    {
        void Synchronize();
    }
}
