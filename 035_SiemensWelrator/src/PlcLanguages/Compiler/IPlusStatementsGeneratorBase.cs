namespace Siemens.Welrator.PlcLanguages.Compiler
{
    /// <summary>
    /// The plus statements generator base of the PLC languages (implemented by IPlusStatementsGenerator, PlusStatementsGeneratorBase).
    /// </summary>
    public interface IPlusStatementsGeneratorBase
    {

    }
}
