/*
 * Shared helpers for the ident display strategies: quoting names, joining a named value's type and
 * value with '#', and reading the namespace of the current context object.
 * QuoteNameForSpecialCharacters quotes only names that contain a special character, while
 * QuoteName quotes any name that is not null or empty.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal abstract class IdentDisplayStringStrategyBase
    {
        protected string QuoteNameForSpecialCharacters(string name)
        {
            if (!name.HasSpecialCharacter())
            {
                return name;
            }

            return QuoteName(name);
        }

        protected string QuoteName(string name)
        {
            // Null or empty names come back unchanged, so an empty name never turns into a pair of
            // quotes.
            if (!string.IsNullOrEmpty(name))
            {
                return @"""" + name + @"""";
            }

            return name;
        }

        protected string ComputeDisplayOfNamedValueWithFormat(string namedValueType, string namedValue)
        {
            // For example, a type display "T" and a value "V" give "T#V".
            return namedValueType + "#" + namedValue;
        }

        public virtual string GetNamespaceOfIdentHost(IIdent ident)
        {
            // An empty string comes back when the ident's manager is not an IIdentManagerPrivate
            // or has no internal context, so callers get no namespace instead of an exception.
            var identManager = ident.IdentManager as IIdentManagerPrivate;

            if (identManager == null || identManager.InternalContext == null)
            {
                return string.Empty;
            }

            return identManager.InternalContext.NamespaceOfContextObject;
        }

        public string ComputeDisplayOfDirectType(IDirectType directType)
        {
            return QuoteNameForSpecialCharacters(directType.Name);
        }

        public string ComputeDisplayOfAccessObject(string name)
        {
            return QuoteNameForSpecialCharacters(name);
        }
    }
}
