namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and type id of the controller target (the PLC's software side) of the hardware model: a controller target.</summary>
    public class S7ControllerTargetData : Siemens.Automation.DomainModel.ControllerTargetData
    {
        /// <summary>Name of the object type.</summary>
        public new const string FullName = "Siemens.Welrator.HwConfiguration.Model.S7ControllerTargetData";

        public new static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(221405);

        /// <summary>The objects whose target the controller target is.</summary>
        public static readonly RelationId InverseTarget = Siemens.Automation.ObjectFrame.CoreObject.InRelations.InverseTarget;
    }
}
