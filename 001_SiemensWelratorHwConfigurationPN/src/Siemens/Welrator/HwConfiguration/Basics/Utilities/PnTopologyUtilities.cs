/*
 * Finds closed PROFINET rings among a set of interface submodules by following port-to-port links
 * between their ring ports. GetRings deduplicates the interfaces by core object and asks
 * RingNeighbours for each one's linked ring partners. It then walks chains of interfaces that have
 * exactly two partners until a walk returns to its start. RingNeighbours relies on RingPorts,
 * which prefers selected ring ports over default ones and reads each port's flags through Flag.
 * The visited set is shared across all starts, so each interface joins at most one ring.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// The topology of PROFINET interfaces: their ports' interconnections ("PortToPorts"). An interface's ring ports
    /// are its ports selected as ring ports ("PnMrpIsSelectedRingPort"), else its default ring ports
    /// ("PnMrpIsDefaultRingPort"); interfaces whose ring ports are interconnected form a ring when the chain closes.
    /// </summary>
    public static class PnTopologyUtilities
    {
        /// <summary>The closed rings among the interfaces, each with its interfaces in ring order.</summary>
        public static List<IConfigObjectCollection> GetRings(this IEnumerable<IConfigObject> interfaces)
        {
            List<IConfigObjectCollection> rings = new List<IConfigObjectCollection>();
            List<IConfigObject> members = interfaces?.Where(i => i != null).ToList() ?? new List<IConfigObject>();
            // Wrappers of the same core object collapse to the first one, so ToDictionary never
            // meets a duplicate key.
            Dictionary<ICoreObject, IConfigObject> byCore = members.GroupBy(i => i.CoreObject).ToDictionary(g => g.Key, g => g.First());
            Dictionary<ICoreObject, List<ICoreObject>> neighbours = byCore.Keys.ToDictionary(i => i, i => RingNeighbours(i, byCore));
            HashSet<ICoreObject> visited = new HashSet<ICoreObject>();
            foreach (ICoreObject start in byCore.Keys)
            {
                // Only an interface with exactly two ring links can lie on a ring; one with one or
                // three links ends or branches a chain.
                if (visited.Contains(start) || neighbours[start].Count != 2)
                {
                    continue;
                }
                List<ICoreObject> ring = new List<ICoreObject> { start };
                visited.Add(start);
                ICoreObject previous = start;
                ICoreObject current = neighbours[start][0];
                bool closed = false;
                // Reaching an interface without two links means the chain is open, so closed stays
                // false and no ring is added.
                while (current != null && neighbours[current].Count == 2)
                {
                    if (Equals(current, start))
                    {
                        closed = true;
                        break;
                    }
                    // An interface already visited, other than start, ends the walk without
                    // closing it.
                    if (!visited.Add(current))
                    {
                        break;
                    }
                    ring.Add(current);
                    // The walk moves away from the interface it came from. If both links lead back
                    // to previous, it falls back to that interface. With A and B joined by two
                    // cables (neighbours [B,B] and [A,A]), the walk from A reaches B and then
                    // returns to A, closing the ring [A, B].
                    ICoreObject next = neighbours[current].FirstOrDefault(n => !Equals(n, previous)) ?? neighbours[current][0];
                    previous = current;
                    current = next;
                }
                if (closed && ring.Count > 1)
                {
                    IConfigObject first = byCore[start];
                    // The collection keeps ring order, for example A, B, C for A–B–C–A.
                    rings.Add(first.HwcnBasicsFacade.CreateConfigObjectCollection(ring, true));
                }
            }
            return rings;
        }

        /// <summary>The interfaces among <paramref name="members"/> that a ring port of the interface is interconnected with.</summary>
        private static List<ICoreObject> RingNeighbours(ICoreObject interfaceSubmodule, IDictionary<ICoreObject, IConfigObject> members)
        {
            List<ICoreObject> neighbours = new List<ICoreObject>();
            foreach (ICoreObject port in RingPorts(interfaceSubmodule))
            {
                using (ICoreObjectCollection partners = port.GetLinkedObjects(DeviceItemData.PortToPorts))
                {
                    foreach (ICoreObject partner in partners ?? Enumerable.Empty<ICoreObject>())
                    {
                        ICoreObject partnerInterface = NavigationUtilities.GetInterfaceOfPort(partner);
                        // A link counts only when the partner port is itself a ring port of a
                        // member interface. Each such link adds one entry, so the same interface
                        // can appear twice.
                        if (partnerInterface != null && members.ContainsKey(partnerInterface) && RingPorts(partnerInterface).Contains(partner))
                        {
                            neighbours.Add(partnerInterface);
                        }
                    }
                }
            }
            return neighbours;
        }

        private static List<ICoreObject> RingPorts(ICoreObject interfaceSubmodule)
        {
            List<IConfigObject> ports = NavigationUtilities.GetPortModules(interfaceSubmodule.GetConfigObject())?.ToList() ?? new List<IConfigObject>();
            List<ICoreObject> selected = ports.Where(p => Flag(p, "PnMrpIsSelectedRingPort")).Select(p => p.CoreObject).ToList();
            // Default ring ports are used only when no port is selected.
            return selected.Count > 0 ? selected : ports.Where(p => Flag(p, "PnMrpIsDefaultRingPort")).Select(p => p.CoreObject).ToList();
        }

        private static bool Flag(IConfigBase port, string name)
        {
            // A port without the attribute reads as false.
            return port.AttributeAccess.GetAnyAttribute(name, new AttributeAccessCode(), false);
        }
    }
}
