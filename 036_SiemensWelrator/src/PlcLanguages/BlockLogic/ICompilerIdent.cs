namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The compiler ident of the PLC languages (implemented or extended by CompilerIdent, ICompilerConstant, ICompilerInterfaceAccess).
    /// </summary>
    public interface ICompilerIdent
    {
    }
}
