namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI
{
    /// <summary>
    /// The kinds of node an exported or imported module's "NodeType" holds: the MPI, PROFIBUS and Industrial Ethernet
    /// nodes (the numbers the hardware model's nodes carry), and a port, which has no node of its own. An interface with
    /// a fixed (PROFINET) node and a controller interface have the Ethernet node.
    /// </summary>
    internal enum NodeType
    {
        Mpi = 1,
        Dp = 2,
        Ie = 3,
        ETHERNET_ELEMENTARY = Ie,
        PROFINET = Ie,
        PROFINET_IO_DEVICE = Ie,
        Fixed = Ie,
        Controller = Ie,
        Port = 4
    }
}
