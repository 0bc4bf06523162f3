// Stands in for the host framework's object frame: how an object is looked up by its id.
namespace Siemens.Automation.ObjectFrame
{
    public interface ILoadParams
    {
        /// <summary>Whether an object that was deleted is still given.</summary>
        bool ReturnDeletedObjects { get; set; }

        /// <summary>The attribute sets loaded with the objects.</summary>
        System.Collections.Generic.IList<System.Type> AttributeSets { get; }

        /// <summary>Whether the cluster of each object is loaded with it.</summary>
        bool LoadCluster { get; set; }
    }
}
