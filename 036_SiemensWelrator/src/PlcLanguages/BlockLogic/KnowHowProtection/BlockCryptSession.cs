namespace Siemens.Welrator.PlcLanguages.BlockLogic.KnowHowProtection
{
    /// <summary>
    /// The block crypt session of the PLC languages (named by Block).
    /// </summary>
    public class BlockCryptSession
    {
    }
}
