namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The provider of the PLC languages (implemented by Provider).
    /// </summary>
    public interface IProvider
    {
        uint GetFor(uint rid);
    }
}
