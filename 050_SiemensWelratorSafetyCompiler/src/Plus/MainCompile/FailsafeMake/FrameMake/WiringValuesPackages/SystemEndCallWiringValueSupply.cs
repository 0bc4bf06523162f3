/*
 * Builds the system-end supply list, one entry for each runtime group, each pairing the group's
 * control 1 instance with the factory's plain control 1 suppliers. The entries come out in the
 * order of the given trees.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages.Factory;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages
{
    class SystemEndCallWiringValueSupply : ICallValueSupply
    {
        private readonly ISystemCallWiringFactory m_CallWiringFactory;

        public SystemEndCallWiringValueSupply(ISystemCallWiringFactory callWiringFactory)
        {
            m_CallWiringFactory = callWiringFactory;
        }

        public ICollection<ValueSupplyInfo> GetValuesDbSupplyInfos(IEnumerable<IPlainTree> trees)
        {
            ICollection<ValueSupplyInfo> supplyInfos = new System.Collections.ObjectModel.Collection<ValueSupplyInfo>();
            // The trees are enumerated only once here, so they are not materialised first.
            foreach (var rtg in trees.Select(t => t.Runtimegroup))
            {
                supplyInfos.Add(Control1Supply(rtg));
            }

            return supplyInfos;
        }

        private ValueSupplyInfo Control1Supply(Interface.FOM.IFRuntimegroup rtg)
        {
            // Uses the plain control 1 supplier set, while the system-call list uses the coded set
            // for the same instance.
            return CreateValueSupplayInfo(rtg.ControlBlocks.Control1Instance, m_CallWiringFactory.GetValueDbMemberSuppliersControl1Plain());
        }

        private ValueSupplyInfo CreateValueSupplayInfo(Interface.FOM.IFDataBlock dataBlock, ICollection<IValueDbMemberSupplierBase> valueDbMemberSuppliers)
        {
            var supplyInfo = ValueSupplyInfo.CreateNew();
            supplyInfo.DataBlock = dataBlock;
            supplyInfo.ValueDbMemberSuppliers = valueDbMemberSuppliers;
            return supplyInfo;
        }
    }
}
