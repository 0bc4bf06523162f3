namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The block header of the PLC languages (implemented or extended by IBlockHeaderInternal).
    /// </summary>
    public interface IBlockHeader
    {
    }
}
