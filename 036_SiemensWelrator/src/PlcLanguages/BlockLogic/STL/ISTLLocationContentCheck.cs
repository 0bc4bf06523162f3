namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL
{
    /// <summary>
    /// Checks the location contents (cross reference locations) of an STL compile unit.
    /// </summary>
    public interface ISTLLocationContentCheck
    {
    }
}
