namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.PlusOptimizer
{
    /// <summary>
    /// An optimisation the optimizer may apply, by its code.
    /// </summary>
    public enum MC7PlusOptimization
    {
    }
}
