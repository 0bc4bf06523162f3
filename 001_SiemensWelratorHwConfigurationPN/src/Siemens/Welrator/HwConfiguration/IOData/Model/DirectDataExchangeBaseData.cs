namespace Siemens.Welrator.HwConfiguration.IOData.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of a direct data exchange (DX) module: the interfaces that publish and consume its data.</summary>
    public static class DirectDataExchangeBaseData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.IOData.Model.DirectDataExchangeBaseData";

        /// <summary>The interface submodule that sends the data (the opposite of the interface's Publisher2DirectDataExchange).</summary>
        public static readonly RelationId Publisher = GeneratedCodeHelper.CreateRelationId(221403);

        /// <summary>The interface submodule that receives the data (the opposite of the interface's Consumer2DirectDataExchange).</summary>
        public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(221404);
    }
}
