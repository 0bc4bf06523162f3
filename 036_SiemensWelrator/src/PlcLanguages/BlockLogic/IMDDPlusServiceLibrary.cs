namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The MDD service library of the plus PLCs.
    /// </summary>
    public interface IMDDPlusServiceLibrary
    {
    }
}
