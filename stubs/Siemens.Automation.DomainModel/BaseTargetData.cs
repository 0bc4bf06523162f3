// Stand-in for the host framework: Siemens.Automation.DomainModel.BaseTargetData, the object type of a target (the
// software side of a device item, e.g. a PC station's module that gets system data). Its loadable hardware
// configurations are linked through TargetData.LoadableHWConfiguration.
namespace Siemens.Automation.DomainModel
{
    public static class BaseTargetData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.BaseTargetData";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700006);

        /// <summary>The software objects (blocks, tags, tag tables ...) that belong to the target.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectsBelongingToMe = TargetData.SWObjectsBelongingToMe;

        public static class InRelations
        {
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = Siemens.Automation.ObjectFrame.CoreObject.InRelations.InverseTarget;
        }
    }
}
