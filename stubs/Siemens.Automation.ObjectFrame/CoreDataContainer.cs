// Stands in for the host framework's Siemens.Automation.ObjectFrame class CoreDataContainer, as the PLC languages name it:
// an object that holds text categories (e.g. the comment categories of a block). The relation id is the one the
// generated model classes of the PLC languages list for the inherited relation Categories.
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.ObjectFrame
{
    public class CoreDataContainer
    {
        /// <summary>The text categories the object holds.</summary>
        public static readonly RelationId Categories = GeneratedCodeHelper.CreateRelationId(73754);
    }
}
