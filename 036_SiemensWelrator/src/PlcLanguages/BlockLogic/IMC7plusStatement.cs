namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The mc7plus statement of the PLC languages (named by PlusGenerator.11).
    /// </summary>
    public interface IMC7plusStatement
    {
    }
}
