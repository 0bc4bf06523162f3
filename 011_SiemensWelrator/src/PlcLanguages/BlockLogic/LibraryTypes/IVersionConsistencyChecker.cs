namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// The version consistency checker of the PLC languages (implemented by ByCopyVersionConsistencyChecker).
    /// </summary>
    public interface IVersionConsistencyChecker
    {
    }
}
