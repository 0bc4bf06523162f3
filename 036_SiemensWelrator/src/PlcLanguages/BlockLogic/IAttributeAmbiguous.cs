namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The attribute ambiguous of the PLC languages (named by PropertyAdapterWrapper, StartValuePropertyAdapter).
    /// </summary>
    public interface IAttributeAmbiguous
    {
    }
}
