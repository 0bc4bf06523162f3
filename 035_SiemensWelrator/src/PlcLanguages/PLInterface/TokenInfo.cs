namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// The token info of the PLC languages (named by ParserUtilities.6).
    /// </summary>
    public class TokenInfo
    {
    }
}
