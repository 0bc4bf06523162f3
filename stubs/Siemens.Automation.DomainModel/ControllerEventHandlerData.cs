// Stands in for the host framework's Siemens.Automation.DomainModel.ControllerEventHandlerData: the object type of a
// block that handles controller events (an OB), with its link to the events it handles.
namespace Siemens.Automation.DomainModel
{
    public static class ControllerEventHandlerData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.ControllerEventHandlerData";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700702);

        /// <summary>From the handler to the controller events it handles.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId HandledEvent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7700703);

        public static class InRelations
        {
            /// <summary>From a controller event to the handlers that handle it.</summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Handler = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7700704);
        }
    }
}
