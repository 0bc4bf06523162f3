namespace Siemens.Welrator.Lang.Build.DOLInternal.CompileScope
{
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

    /// <summary>
    /// The compile scope, as its users call it.
    /// </summary>
    public interface ICompileScope
    {
        bool IsInScope(IDeclaration declaration);

        bool IsInScope(string documentPath);
    }
}
