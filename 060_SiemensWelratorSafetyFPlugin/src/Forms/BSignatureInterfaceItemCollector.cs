/*
 * Collects B-signatures for the data members of a block's interface. Members recognised as UDT
 * members are descended into recursively, so only non-UDT members produce results. Each such
 * member yields two results, its In mapping followed by its Out mapping.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
    internal class BSignatureInterfaceItemCollector : BSignatureItemCollector
    {
        public BSignatureInterfaceItemCollector(IIdentifierMappingFactory identifierMappingFactory) : base(identifierMappingFactory)
        {
        }


        public override IEnumerable<IBSignatureFinderResult> Collect(ICodedTree codedTree, IFBlock block)
        {
            IList<IBSignatureFinderResult> results = new List<IBSignatureFinderResult>();

            // An interface with no children gives an empty list.
            foreach (IFDataMember member in block.BlockInterface.Children)
            {
                CollectInterfaceSignatures(block, member, results);
            }
            return results;
        }


        private void CollectInterfaceSignatures(IOfflineBlockBase block, IFDataMember member, IList<IBSignatureFinderResult> results)
        {
            // A UDT member with no children adds nothing.
            if (member.AreYouA(DataMemberContext.UdtMember))
            {
                foreach (IFDataMember childMember in member.Children)
                {
                    CollectInterfaceSignatures(block, childMember, results);
                }
            }
            else
            {
                // Order is depth-first in member order: members L1 then L2 give L1 In, L1 Out, L2
                // In, L2 Out.
                BSignatureFinderResult bSig = new(
                    block,
                    IdentifierMappingFactory.CreateBSignatureMapping(member, FailsafeFixedBSignatureType.In).GetOrCreateBSignature());
                results.Add(bSig);

                bSig = new BSignatureFinderResult(
                    block,
                    IdentifierMappingFactory.CreateBSignatureMapping(member, FailsafeFixedBSignatureType.Out).GetOrCreateBSignature());
                results.Add(bSig);
            }
        }
    }
}
