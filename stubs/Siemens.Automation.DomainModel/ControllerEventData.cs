// Stands in for the host framework's Siemens.Automation.DomainModel class ControllerEventData, as the PLC languages name it:
// the relation of a controller event to the blocks that handle it.
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.DomainModel
{
    public class ControllerEventData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(7700533);

        /// <summary>The blocks (organization blocks) that handle the event.</summary>
        public static readonly RelationId Handler = GeneratedCodeHelper.CreateRelationId(7700707);
    }
}
