namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal
{
    /// <summary>
    /// Calculates MACs of the code generator's output.
    /// </summary>
    public interface IMacCalculator
    {
    }
}
