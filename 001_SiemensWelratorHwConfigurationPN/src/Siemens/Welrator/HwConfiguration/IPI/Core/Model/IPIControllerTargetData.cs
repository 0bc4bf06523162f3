namespace Siemens.Welrator.HwConfiguration.IPI.Core.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// Type name and type id of the controller target of an IPI device (a PLC whose program is not made by the PLC
    /// languages). The meta model's number of the type is not in this tree; this one is free in it.
    /// </summary>
    public static class IPIControllerTargetData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.IPI.Core.Model.IPIControllerTargetData";

        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2233409);
    }
}
