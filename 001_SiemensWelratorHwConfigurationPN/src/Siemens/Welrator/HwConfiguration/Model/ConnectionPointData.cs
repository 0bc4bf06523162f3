namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>The relations of a connection point (an end of a connection).</summary>
    public static class ConnectionPointData
    {
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.ConnectionPointData";

        /// <summary>The partner connection of a direct connection.</summary>
        public static readonly RelationId Conn2Conn = GeneratedCodeHelper.CreateRelationId(221430);

        /// <summary>The relations that lead to the connection points from their targets.</summary>
        public static class InRelations
        {
            /// <summary>From a target (a CPU) to the connections of other targets that end at it.</summary>
            public static readonly RelationId Target2RemoteConns = GeneratedCodeHelper.CreateRelationId(221431);

            /// <summary>From a target to its own connections.</summary>
            public static readonly RelationId Target2Conns = GeneratedCodeHelper.CreateRelationId(221432);
        }
    }
}
