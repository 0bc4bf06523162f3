namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Internal functionality of the STL statement compiler.
    /// </summary>
    public interface IAwlStatementCompilerInternal : IAwlStatementCompiler, IBaseStatementListCompiler, IBaseStatementListCompilerInternal
    {
        /// <summary>
        /// Updates the call info of a call statement so the call can be generated again.
        /// </summary>
        void PatchCallInfoForRegeneration(IStatement callStatement);

        /// <summary>
        /// Adds an empty statement at the end of the statement list and returns it.
        /// </summary>
        IAwlStatement AppendNewStatement();

        string DebugOnlySyntacticalTextAbsolute { get; }

        /// <summary>
        /// With onlySetWhenDifferent the XML is only written when it changed.
        /// </summary>
        bool GetXmlToCompileUnit(bool onlySetWhenDifferent = false);

        void UpdateXRefLocations();
    }
}
