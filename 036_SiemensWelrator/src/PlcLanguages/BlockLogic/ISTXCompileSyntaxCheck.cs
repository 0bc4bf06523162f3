namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Names the language service of the syntax check that compiling a statement list unit uses (as distinct from
    /// the editor's <c>ISTXSyntaxCheck</c>); a block hands it out by this type.
    /// </summary>
    public interface ISTXCompileSyntaxCheck
    {
    }
}
