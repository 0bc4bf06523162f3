/*
 * Prints the table of a user named value type, using the base class layout unchanged.
 */
namespace Siemens.Welrator.Safety.Printing
{
    using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

    internal class StructureUserNvtTable : StructureNvtTableBase
    {
        public StructureUserNvtTable(INamedValueType namedValueType) : base(namedValueType)
        {
        }
    }
}
