using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// interface of the MTHBlock class
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Too much clutter for all elements")]
    [PublicUse]
    public partial interface IMTHBlock
        : ICodeBlockOperand
    {
        //IMTHBlock Operations
        [ReaderMode_CallAllowed]
        int GetParentClassBlockNumber();
    }
}
