/*
 * Collects the port submodules of one topological island in insertion order, with two flags that
 * callers set to record whether the island holds a controller or a programmable peer.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.Interface
{
  internal class TailoredTopologicalIsland
  {
    private readonly LinkedList<IConfigBase> m_PortsOfIsland;

    public TailoredTopologicalIsland() => this.m_PortsOfIsland = new LinkedList<IConfigBase>();

    public bool HasController { get; set; }

    public bool HasProgrammablePeer { get; set; }

    public LinkedList<IConfigBase> PortsOfIsland => this.m_PortsOfIsland;

    /// <summary>
    /// Ports are appended at the end, and the same port added twice appears twice.
    /// </summary>
    public void AddPort(IConfigBase portSubmodule) => this.m_PortsOfIsland.AddLast(portSubmodule);
  }
}
