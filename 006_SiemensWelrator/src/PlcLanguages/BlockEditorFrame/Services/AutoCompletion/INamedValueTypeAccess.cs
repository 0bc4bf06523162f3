/*
 * Internal getter-only view of a named value type: name, namespace and comment strings plus its
 * INamedValueTypeTypeInfo.
 */
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal interface INamedValueTypeAccess
    {
        string Name { get; }
        string Namespace { get; }
        INamedValueTypeTypeInfo Type { get; }
        string Comment { get; }
    }
}
