namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Compiles the statement list (STL/AWL) of a compile unit.
    /// </summary>
    public interface IAwlStatementCompiler : IBaseStatementListCompiler
    {
        int GetNextStatementUID();

        IBaseStatement GetStatement(int index);
    }
}
