// Stands in for the host framework's Siemens.Automation.ObjectFrame class CoreObject, as the PLC languages name it: the
// relations every object has, to the object it was created under (Parent), the root of those (Environment) and its
// device (Target); objects in memory answer them from where they were created.
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.ObjectFrame
{
    public class CoreObject
    {
        public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(7700505);

        public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(7700506);

        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(7700507);

        public static class InRelations
        {
            public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(7700508);
        }
    }
}
