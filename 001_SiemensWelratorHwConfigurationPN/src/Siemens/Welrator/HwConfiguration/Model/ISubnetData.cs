namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>The attribute set of a subnet: the kind of network it is and its id.</summary>
    public interface ISubnetData
    {
        /// <summary>The kind of network (Ethernet, PROFIBUS ...), as the model stores it.</summary>
        int NetType { get; }

        long NetSubnetId { get; }
    }
}
