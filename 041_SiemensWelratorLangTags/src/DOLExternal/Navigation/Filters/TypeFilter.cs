/*
 * Filter holding an ISplSwType; Accept hands it to the visitor's TypeFilter overload.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    using System;

    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    internal class TypeFilter : Filter
    {
        internal ISplSwType Type { get; }

        internal TypeFilter(ISplSwType type)
        {
            // A null type throws ArgumentNullException, so Type is never null afterwards.
            this.Type = type ?? throw new ArgumentNullException(nameof(type));
        }

        internal override void Accept(IFilterVisitor visitor)
        {
            visitor.Filter(this);
        }
    }
}
