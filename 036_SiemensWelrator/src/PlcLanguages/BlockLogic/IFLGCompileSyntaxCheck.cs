namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Names the language service of the syntax check that compiling a LAD/FBD unit uses (as distinct from the
    /// editor's <c>IFLGSyntaxCheck</c>); a block hands it out by this type.
    /// </summary>
    public interface IFLGCompileSyntaxCheck
    {
    }
}
