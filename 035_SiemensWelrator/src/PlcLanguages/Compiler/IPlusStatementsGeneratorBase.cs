namespace Siemens.Welrator.PlcLanguages.Compiler
{
    /// <summary>
    /// The plus statements generator base of the PLC languages (implemented or extended by IPlusStatementsGenerator, PlusStatementsGeneratorBase).
    /// </summary>
    public interface IPlusStatementsGeneratorBase
    {
    }
}
