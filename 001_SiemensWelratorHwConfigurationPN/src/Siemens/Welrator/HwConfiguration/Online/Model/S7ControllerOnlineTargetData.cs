namespace Siemens.Welrator.HwConfiguration.Online.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and type id of the online controller target (the PLC's software side as read from the device): a controller target.</summary>
    public class S7ControllerOnlineTargetData : Siemens.Automation.DomainModel.ControllerTargetData
    {
        /// <summary>Name of the object type.</summary>
        public new const string FullName = "Siemens.Welrator.HwConfiguration.Online.Model.S7ControllerOnlineTargetData";

        public new static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(221413);

        /// <summary>The types of the meta model it is besides a controller target: an online controller target, an online object.</summary>
        public static readonly string[] BaseTypeNames = { Siemens.Automation.DomainModel.OnlineControllerTargetData.FullName, Siemens.Automation.DomainModel.OnlineObjectData.FullName };
    }
}
