using Siemens.Welrator.Lang.Build.DOLInternal.CompileScope;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.LivePropagation
{

    // ---------------------------------------------------------------------------
    //
    // Summary:
    //      MakePropagationCompileScope implements ICompileScope interface, which
    //      represents a compile run where everything is in scope.
    //
    internal class MakePropagationCompileScope : ICompileScope
    {
        // ---------------------------------------------------------------------------
        //
        // Summary:
        //      Determines if declaration is in scope.
        //
        public bool IsInScope(IDeclaration declaration)
        {
            // Every declaration counts as in scope, so a propagation run covers the whole
            // controller.
            return true;
        }


        // ---------------------------------------------------------------------------
        //
        // Summary:
        //      Determines if document is in scope.
        //
        public bool IsInScope(string documentPath)
        {
            // Every document path counts as in scope; no document is skipped during propagation.
            return true;
        }
    }
}
