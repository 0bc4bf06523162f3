namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The classes of the PLC languages (named by PropertyAdapterWrapper, StartValuePropertyAdapter).
    /// </summary>
    public interface IClasses
    {
    }
}
