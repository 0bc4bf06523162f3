namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A data block (global or instance DB).
    /// </summary>
    public interface IDataBlock : IBlock
    {
    }
}
