/*
 * Supplies editor starter descriptions, either all of them or only the subset that matches a given
 * block class and programming language.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    public interface IEditorStarterMetaProvider
    {
        IEnumerable<IEditorStarterMeta> GetMatchingEditorStarterMetas(BlockClass blockType, ProgrammingLanguage blockLanguage);
        IEnumerable<IEditorStarterMeta> GetEditorStarterMetas();
    }
}
