/*
 * Keeps, per F-CPU, the outdated F-block IDs last reported for it; setting them again replaces the
 * stored sequence, which is held by reference rather than copied.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.Log
{
  internal class ChangelogServiceProvider : IChangelogServiceProvider
  {
    private IDictionary<IFCpu, IEnumerable<uint>> OutdatedFBlockRids { get; }
    public ChangelogServiceProvider()
    {
      OutdatedFBlockRids = new Dictionary<IFCpu, IEnumerable<uint>>();
    }
    public void SetOutdatedFBlocks(IFCpu fCpu, IEnumerable<uint> outdatedBlockRids)
    {
      if (OutdatedFBlockRids.ContainsKey(fCpu))
      {
        OutdatedFBlockRids[fCpu] = outdatedBlockRids;
        return;
      }
      OutdatedFBlockRids.Add(fCpu, outdatedBlockRids);
    }
    public IEnumerable<uint> GetOutdatedFBlocks(IFCpu fCpu)
    {
      IEnumerable<uint> value;
      // TryGetValue leaves value null when the CPU is unknown, and a stored null sequence also
      // ends up as an empty list below.
      OutdatedFBlockRids.TryGetValue(fCpu, out value);
      // Return an empty list if no outdated blocks are known for the given F-CPU.
      return value ?? new List<uint>();
    }
  }
}
