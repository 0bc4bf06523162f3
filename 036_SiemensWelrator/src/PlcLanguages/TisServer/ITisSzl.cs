namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis szl of the PLC languages.
    /// </summary>
    public interface ITisSzl
    {
    }
}
