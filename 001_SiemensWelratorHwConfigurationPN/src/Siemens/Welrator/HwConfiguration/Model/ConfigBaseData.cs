namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>The relations every configuration object may have to the address managers.</summary>
    public static class ConfigBaseData
    {
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.ConfigBaseData";

        /// <summary>The objects whose address ranges the object's address manager hands out.</summary>
        public static readonly RelationId AddressRangeConsumers = GeneratedCodeHelper.CreateRelationId(221428);

        /// <summary>The address managers the object owns.</summary>
        public static readonly RelationId OwnedAddressManagers = GeneratedCodeHelper.CreateRelationId(221429);
    }
}
