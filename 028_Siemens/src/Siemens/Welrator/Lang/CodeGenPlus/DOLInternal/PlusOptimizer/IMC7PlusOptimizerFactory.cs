namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.PlusOptimizer
{
    /// <summary>
    /// Creates optimizers.
    /// </summary>
    public interface IMC7PlusOptimizerFactory
    {
        IMC7PlusOptimizer CreateMC7PlusOptimizer();
    }
}
