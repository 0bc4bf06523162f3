using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration
{
    /// <summary>A declaration that names other declarations through its symbols.</summary>
    public interface ISymbolGivingDeclaration : IDeclaration
    {
        /// <summary>The symbols the declaration uses.</summary>
        IEnumerable<ISymbol> Symbols { get; }
    }
}
