/*
 * Holds one cache entry of the block interface provider: the member list built once and the
 * declaration last requested for it, which is replaced on every cache hit and passed to change
 * handlers.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.SemanticModel.DataProvider
{
    using IDeclaration = Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.IDeclaration;

    internal class EntityInformation
    {
        public IDeclaration Declaration { get; set; }

        public IReadOnlyList<DeclarationData> Data { get; }

        public EntityInformation(IDeclaration declaration, IReadOnlyList<DeclarationData> declarationData)
        {
            Declaration = declaration;
            Data = declarationData;
        }
    }
}
