namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    /// <summary>
    /// The expression tree generator of the PLC languages (named by TopLevelObjectFilter).
    /// </summary>
    public interface IExpressionTreeGenerator
    {
    }
}
