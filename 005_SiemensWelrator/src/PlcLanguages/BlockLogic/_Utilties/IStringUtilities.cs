namespace Siemens.Welrator.PlcLanguages.BlockLogic._Utilties
{
    /// <summary>
    /// Both methods strip the surrounding bytes from a STRING or WSTRING constant before converting
    /// it to text.
    /// </summary>
    public interface IStringUtilities
    {
        /// <summary>
        /// method removes the leading and remaining tailing buts from the byte[] constant to be read as a string STRING constant
        /// </summary>
        /// <param name="stringBytes">the byte array to be transformed</param>
        /// <returns></returns>
        string GetStringString(byte[] stringBytes);

        /// <summary>
        /// method removes the leading and remaining tailing buts from the byte[] constant to be read as a string WSTRING constant
        /// </summary>
        /// <param name="wstringBytes">the byte array to be transformed</param>
        /// <returns></returns>
        string GetStringWString(byte[] wstringBytes);
    }
}
