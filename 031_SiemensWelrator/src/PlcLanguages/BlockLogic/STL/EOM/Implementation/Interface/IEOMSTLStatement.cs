namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface
{
    /// <summary>
    /// The eomstlstatement of the PLC languages (named by AwlStatement, AwlStatement-1, AwlStatement.3).
    /// </summary>
    public interface IEOMSTLStatement
    {
    }
}
