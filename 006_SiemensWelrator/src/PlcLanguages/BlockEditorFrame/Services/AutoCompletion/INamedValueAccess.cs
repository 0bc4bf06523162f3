/*
 * Internal getter-only view that pairs name, type name and comment strings with an
 * IConstantValueInfo value.
 */
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal interface INamedValueAccess
    {
        string Name { get; }
        string NamedValueType { get; }
        IConstantValueInfo Value { get; }
        string Comment { get; }
    }
}
