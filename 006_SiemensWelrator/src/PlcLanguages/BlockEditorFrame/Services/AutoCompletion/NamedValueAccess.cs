/*
 * Read-only adapter that presents a named value to auto-completion. Name, value and comment are
 * passed through from the wrapped INamedValue on each read, and the type name is the string given
 * at construction.
 */
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class NamedValueAccess : INamedValueAccess
    {
        private readonly INamedValue m_NamedValue;

        /// <summary>
        /// Supplied by the caller, not read from the named value.
        /// </summary>
        private readonly string m_NamedValueType;

        public NamedValueAccess(INamedValue namedValue, string namedValueType)
        {
            m_NamedValue = namedValue;
            m_NamedValueType = namedValueType;
        }

        public string Name => m_NamedValue.Name;

        public IConstantValueInfo Value => m_NamedValue.Value;

        public string NamedValueType => m_NamedValueType;

        public string Comment => m_NamedValue.Comment;
    }
}
