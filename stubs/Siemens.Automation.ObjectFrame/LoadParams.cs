// Stands in for the host framework's object frame: the parameters of looking up an object by its id.
namespace Siemens.Automation.ObjectFrame
{
    public class LoadParams : ILoadParams
    {
        public bool ReturnDeletedObjects { get; set; }

        public System.Collections.Generic.IList<System.Type> AttributeSets { get; } = new System.Collections.Generic.List<System.Type>();

        public bool LoadCluster { get; set; }

        /// <summary>Whether the objects linked by <see cref="Relations"/> are loaded too.</summary>
        public bool ExtendedLoad { get; set; }

        /// <summary>The relations followed when a cluster is loaded.</summary>
        public System.Collections.Generic.IList<Meta.RelationId> Relations { get; } = new System.Collections.Generic.List<Meta.RelationId>();

        /// <summary>How many levels of clusters below the object are loaded.</summary>
        public int ClusterDepth { get; set; }
    }
}
