using System.Collections.Generic;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service
{
    /// <summary>
    /// Gives the declarations of the named value types a source holds, for the symbol tables.
    /// </summary>
    public interface INamedValueTypesDeclarationDataSource
    {
        IEnumerable<DeclarationData> GetDeclarationDatas();
    }
}
