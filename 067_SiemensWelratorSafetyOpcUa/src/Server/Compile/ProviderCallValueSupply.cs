/*
 * Builds value-supply descriptions for the instance data blocks of OPC UA providers across a set
 * of plain trees. GetValuesDbSupplyInfos builds the supplier list once and reuses it for every
 * provider instance. It passes each instance's FBlock, cast to IFDataBlock, to the base class's
 * CreateValueSupplyInfo, giving one info per instance. GetValueDbMemberSuppliers takes its
 * suppliers from the wiring factory given to the constructor. The Factory property exposes that
 * factory as the concrete SystemCallWiringFactory.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Blocks.TaskBased.Constructions.AbstractBased;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Instructions;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages.Factory;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
    internal class ProviderCallValueSupply : FrameBlockCallWiringValuesSupplyBase, ICallValueSupply
    {
        public ProviderCallValueSupply(ISystemCallWiringFactory callWiringFactory) : base(callWiringFactory)
        {
        }

        public ICollection<ValueSupplyInfo> GetValuesDbSupplyInfos(IEnumerable<IPlainTree> trees)
        {
            var infos = new System.Collections.ObjectModel.Collection<ValueSupplyInfo>();
            // An input that already is a list is used as it is; any other sequence is copied into
            // a list first.
            var treeList = trees is IList<IPlainTree> ilist ? ilist : trees.ToList();

            var valueDbMemberSuppliers = GetValueDbMemberSuppliers();

            foreach (var tree in treeList)
            {
                // Every tree must carry a server supplement, because its provider list is read
                // with no null check.
                var serverSupplement = tree.GetServerSupplement();

                foreach (var provider in serverSupplement.UsedFOpcUaProviders.Where(p => p.HasInstance))
                {
                    // The cast throws InvalidCastException if an instance's FBlock is not an
                    // IFDataBlock.
                    var callDataBlock = (IFDataBlock)provider.Instance.FBlock;
                    var info = this.CreateValueSupplyInfo(callDataBlock, valueDbMemberSuppliers);
                    infos.Add(info);
                }
            }
            return infos;
        }

        public ICollection<IValueDbMemberSupplierBase> GetValueDbMemberSuppliers()
        {
            var suppliers = new List<IValueDbMemberSupplierBase>();

            var commonValueSuppliers = Factory.CompileCommonFactory.CommonValuePackagesFactory.FromValueSuppliers();
            var arrayBSignaturesValueSupplier = Factory.CreateArrayBSignaturesValueSupplier();
            // The signature-sum supplier is built on top of the signatures supplier, so the
            // signatures supplier has to exist first.
            var arrayBSignatureSumValueSupplier = Factory.CreateArrayBSignatureSumValueSupplier(arrayBSignaturesValueSupplier);
            var arrayLengthValueSupplier = Factory.CreateArrayLengthValueSupplier();

            // The order is the common suppliers first, then array signatures, signature sum and
            // array length. A new list is built on every call.
            suppliers.AddRange(commonValueSuppliers);
            suppliers.Add(arrayBSignaturesValueSupplier);
            suppliers.Add(arrayBSignatureSumValueSupplier);
            suppliers.Add(arrayLengthValueSupplier);

            return suppliers;
        }

        /// <summary>
        /// Throws InvalidCastException if the base class holds some other ISystemCallWiringFactory
        /// implementation.
        /// </summary>
        private SystemCallWiringFactory Factory => (SystemCallWiringFactory)base.CallWiringFactory;
    }
}
