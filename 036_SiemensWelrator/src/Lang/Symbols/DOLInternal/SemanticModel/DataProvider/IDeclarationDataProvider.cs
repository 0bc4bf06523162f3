using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider
{
    /// <summary>
    /// The declaration data provider, as its users call it.
    /// </summary>
    public interface IDeclarationDataProvider
    {
        Guid Id { get; }

        T GetService<T>() where T : class;
    }
}
