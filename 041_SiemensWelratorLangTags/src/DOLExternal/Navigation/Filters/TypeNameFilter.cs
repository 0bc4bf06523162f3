/*
 * Filter holding a type name string; Accept hands it to the visitor's TypeNameFilter overload.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    using System;

    internal class TypeNameFilter : Filter
    {
        internal string TypeName { get; }

        public TypeNameFilter(string typeName)
        {
            // Null throws ArgumentNullException; an empty string is accepted.
            this.TypeName = typeName ?? throw new ArgumentNullException(nameof(typeName));
        }

        internal override void Accept(IFilterVisitor visitor)
        {
            visitor.Filter(this);
        }
    }
}
