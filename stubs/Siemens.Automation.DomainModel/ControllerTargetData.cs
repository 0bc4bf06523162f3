// Stands in for the host framework's Siemens.Automation.DomainModel.ControllerTargetData. A class (not a static
// one), as the model classes of the controller targets of a device family derive from it; a unit's object (BaseUnitData),
// as the PLC languages read a controller target (011's system folders, 036's tag service).
namespace Siemens.Automation.DomainModel
{
    public class ControllerTargetData : BaseUnitData
    {
        protected ControllerTargetData()
        {
        }

        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.ControllerTargetData";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700004);

        /// <inheritdoc cref="BaseTargetData.SWObjectsBelongingToMe"/>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectsBelongingToMe = BaseTargetData.SWObjectsBelongingToMe;

        /// <summary>The objects a target holds (the object frame's children, see CoreObject).</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Children = Siemens.Automation.ObjectFrame.CoreObject.Children;

        /// <summary>The textual references of an object (the object frame's relation, see CoreObject).</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = Siemens.Automation.ObjectFrame.CoreObject.TextualReferences;

        /// <summary>The root the target was created under (its project), as every object has it.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Environment = Siemens.Automation.ObjectFrame.CoreObject.Environment;
    }
}
