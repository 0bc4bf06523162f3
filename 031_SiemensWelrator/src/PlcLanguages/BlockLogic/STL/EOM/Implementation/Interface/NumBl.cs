namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface
{
    /// <summary>
    /// The num bl of the PLC languages (named by AwlStatement).
    /// </summary>
    public class NumBl
    {
    }
}
