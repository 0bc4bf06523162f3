namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The types of the PLC languages (named by PropertyAdapterWrapper, StartValuePropertyAdapter).
    /// </summary>
    public interface ITypes
    {
    }
}
