using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    /// <summary>
    /// The base items of one client compile (the client counterpart of the server's
    /// ProviderBaseTable): filled by the compile extension, read when the configuration and the
    /// system objects are updated, cleared at the start and end of a compile.
    /// </summary>
    public class BaseTable : IBaseTable
    {
        public List<BaseItem> Items { get; } = new List<BaseItem>();

        public IEnumerable<IFOpcUaConsumer> ConsumersThatPassedFrameCheck
        {
            get { return Items.Where(x => x.Consumer != null && x.PassedFrameCheck).Select(x => x.Consumer); }
        }

        public IEnumerable<IFOpcUaConsumer> ConsumersThatPassedSingleCheck
        {
            get { return Items.Where(x => x.Consumer != null && x.PassedSingleCheck).Select(x => x.Consumer); }
        }

        public void Add(IEnumerable<BaseItem> items)
        {
            Items.AddRange(items);
        }

        public void Clear()
        {
            Items.Clear();
        }
    }
}
