namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Transform
{
    /// <summary>
    /// A transformation between an offline (engineering) block and its online (PLC) form; the classic,
    /// plus and plus-download transformations extend it with their own direction.
    /// </summary>
    public interface ITransform
    {
    }
}
