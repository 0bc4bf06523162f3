/*
 * Prints the table of a system named value type, using the base class layout unchanged.
 */
namespace Siemens.Welrator.Safety.Printing
{
    using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

    internal class StructureSystemNvtTable : StructureNvtTableBase
    {
        public StructureSystemNvtTable(INamedValueType namedValueType) : base(namedValueType)
        {
        }
    }
}
