namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Compiles the statement list (STL/AWL) of a compile unit.
    /// </summary>
    public interface IAwlStatementCompiler : IBaseStatementListCompiler
    {
        int GetNextStatementUID();

        IBaseStatement GetStatement(int index);

        bool CreatePlusSequences();

        bool SetXml(string xmlNet);

        void ClearStatements();

        bool HasStatements { get; }

        string SyntacticalText { get; }

        string SyntacticalTextAbsolute { get; }

        /// <summary>
        /// Adds an empty statement at the end of the statement list and returns it.
        /// </summary>
        IAwlStatement AppendNewStatement();
    }
}
