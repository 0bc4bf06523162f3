/*
 * Builds value-supply entries for the response and request data blocks of the OPC UA consumers
 * that each plain tree uses. GetValuesDbSupplyInfos builds the member-supplier list once and
 * reuses that same list for every block it visits. The list holds the common value suppliers
 * followed by the array B-signature, B-signature-sum and array-length suppliers. Both methods
 * create those suppliers through the call-wiring factory passed to the constructor, which must be
 * a SystemCallWiringFactory.
 */
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages.Factory;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
    internal class ConsumerCallValueSupply
        : FrameBlockCallWiringValuesSupplyBase, ICallValueSupply
    {
        #region Constructors

        public ConsumerCallValueSupply(ISystemCallWiringFactory callWiringFactory)
            : base(callWiringFactory)
        {
        }

        #endregion


        #region Implementation of ICallValueSupply

        public ICollection<ValueSupplyInfo> GetValuesDbSupplyInfos(IEnumerable<IPlainTree> trees)
        {
            var valDbInfos = new Collection<ValueSupplyInfo>();
            // If the caller did not pass a list, the sequence is copied into one before it is
            // walked.
            trees = trees as IList<IPlainTree> ?? trees.ToList();
            // One supplier list is shared by every ValueSupplyInfo created below, so suppliers are
            // not rebuilt for each block.
            var collection = GetValueDbMemberSuppliers();

            foreach (var tree in trees)
            {
                var suppl = tree.GetClientSupplement();
                var usedConsumers = suppl.UsedFOpcUaConsumers;

                // Within each tree, all response blocks are added before all request blocks, and
                // the result keeps that order.
                var responses = usedConsumers.Where(c => c.HasResponseInstance);
                foreach (var fopcUaConsumer in responses)
                {
                    // The cast throws InvalidCastException if a consumer's instance block is not
                    // an IFDataBlock.
                    var block = (IFDataBlock)fopcUaConsumer.ResponseInstance.Block;
                    var supplyInfo = CreateValueSupplyInfo(block, collection);
                    valDbInfos.Add(supplyInfo);
                }

                var requests = usedConsumers.Where(c => c.HasRequestInstance);
                foreach (var fopcUaConsumer in requests)
                {
                    var block = (IFDataBlock)fopcUaConsumer.RequestInstance.Block;
                    var supplyInfo = CreateValueSupplyInfo(block, collection);
                    valDbInfos.Add(supplyInfo);
                }
            }

            return valDbInfos;
        }

        public ICollection<IValueDbMemberSupplierBase> GetValueDbMemberSuppliers()
        {
            var suppliers = new List<IValueDbMemberSupplierBase>();
            var newSuppliers = Factory.CompileCommonFactory.CommonValuePackagesFactory.FromValueSuppliers();
            var bSigsSupplier = Factory.CreateArrayBSignaturesValueSupplier();
            // The sum supplier is built from the signatures supplier, so that supplier has to
            // exist first, and both go into the same list.
            var bSigSumSupplier = Factory.CreateArrayBSignatureSumValueSupplier(bSigsSupplier);
            var lengthSupplier = Factory.CreateArrayLengthValueSupplier();

            suppliers.AddRange(newSuppliers);
            suppliers.Add(bSigsSupplier);
            suppliers.Add(bSigSumSupplier);
            suppliers.Add(lengthSupplier);
                
            return suppliers;
        }

        /// <summary>
        /// Casts the base factory to the concrete type; any other ICallWiringFactory implementation
        /// fails with InvalidCastException here.
        /// </summary>
        private SystemCallWiringFactory Factory => (SystemCallWiringFactory)CallWiringFactory;

        #endregion
    }
}
