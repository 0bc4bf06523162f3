namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The block factory legacy of the PLC languages (implemented by BlockFactory).
    /// </summary>
    public interface IBlockFactoryLegacy
    {
    }
}
