namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// The plreg ex type of the PLC languages (named by PlusExpand.21).
    /// </summary>
    public class PLRegExType
    {
    }
}
