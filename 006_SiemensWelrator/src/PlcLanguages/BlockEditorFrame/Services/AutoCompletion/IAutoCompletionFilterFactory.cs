/*
 * Declares an internal factory with six methods, and each returns an AutoCompletionFilter. Two Get
 * methods take a list mode, one with a Part and one with an AbsoluteTagInfo plus an InputScope.
 * Four Create methods build filters from a type name, a TypeClass, an IBrowsable or no argument at
 * all.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal interface IAutoCompletionFilterFactory
    {
        AutoCompletionFilter GetNameFilter(Part part, AutoCompletionListMode mode);
        AutoCompletionFilter GetAddressFilter(AbsoluteTagInfo absolute, InputScope scope, AutoCompletionListMode mode);
        AutoCompletionFilter CreateUDTFilter(string typeName);
        AutoCompletionFilter CreateDataTypeFilter(TypeClass type);
        AutoCompletionFilter CreateMethodBlockFilter(Automation.Basics.Browsing.IBrowsable browsable);
        AutoCompletionFilter CreateStructuredTagFilter();
    }
}
