/*
 * Kinds of network node behind a physical address, numbered in declaration order from Default (0)
 * to Link (5).
 */
namespace Siemens.Welrator.Rse.Interfaces.Logic.Hardware
{
    /// <summary>
    /// Address node type
    /// </summary>
    public enum RSEPhysicalAddressNodeType
    {
        Default,
        Profibus,
        Mpi,
        IndustrialEthernet,
        Asi,
        Link
    }
}
