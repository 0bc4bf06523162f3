namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of a network node.</summary>
    public static class NodeData
    {
        /// <summary>The id of the object type (no number in the tree names it: one not taken).</summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(221410);

        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.NodeData";

        /// <summary>The device item (interface) the node belongs to.</summary>
        public static readonly RelationId DeviceItem = GeneratedCodeHelper.CreateRelationId(221422);

        public static readonly RelationId Subnet = GeneratedCodeHelper.CreateRelationId(221213);

        /// <summary>The relations that point to a node (the same relations the device items name).</summary>
        public static class InRelations
        {
            public static readonly RelationId DeviceItemNodes = DeviceItemData.DeviceItemNodes;

            public static readonly RelationId Children = DeviceItemData.Children;
        }
    }
}
