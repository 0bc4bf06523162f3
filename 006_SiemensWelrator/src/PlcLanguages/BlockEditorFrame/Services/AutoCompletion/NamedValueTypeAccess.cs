/*
 * Read-only adapter that presents a named value type to auto-completion by passing its name,
 * namespace, type information and comment straight through from the wrapped INamedValueType on
 * each read.
 */
using System;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class NamedValueTypeAccess : INamedValueTypeAccess
    {
        private readonly INamedValueType m_NamedValueType;

        public NamedValueTypeAccess(INamedValueType namedValueType)
        {
            m_NamedValueType = namedValueType;
        }

        public string Name => m_NamedValueType.Name;

        public string Namespace => m_NamedValueType.Namespace;

        public INamedValueTypeTypeInfo Type => m_NamedValueType.Type;

        public string Comment => m_NamedValueType.Comment;
    }
}
