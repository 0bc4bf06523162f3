// Stands in for the host framework's Siemens.Automation.DomainModel class StructureItem, as the PLC languages name it: the
// meta data of an item of a structure (a structured tag), with the relation to its data type.
namespace Siemens.Automation.DomainModel
{
    public class StructureItem
    {
        /// <summary>The relation from the item to its data type (the one a tag's data names).</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRef = EAMTZTagData.DataTypeRef;
    }
}
