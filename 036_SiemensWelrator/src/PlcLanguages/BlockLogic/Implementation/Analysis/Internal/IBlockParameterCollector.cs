namespace Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Analysis.Internal
{
    /// <summary>
    /// The block parameter collector of the PLC languages (named by BlockParameterCollector).
    /// </summary>
    public interface IBlockParameterCollector
    {
    }
}
