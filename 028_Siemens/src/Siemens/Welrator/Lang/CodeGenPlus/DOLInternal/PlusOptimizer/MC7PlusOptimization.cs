namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.PlusOptimizer
{
    /// <summary>
    /// An optimisation the optimizer may apply, by its code.
    /// </summary>
    public enum MC7PlusOptimization
    {
    // Members the PLC languages name that this copy lacked (values follow the last one).
    EliminateOnTheFly = 0,
    M48LoadSimplificationMethodClosed_OpenMethod12 = 1,
    }
}
