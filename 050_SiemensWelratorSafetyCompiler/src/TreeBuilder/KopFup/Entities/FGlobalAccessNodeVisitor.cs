/*
 * Walks the nets of a block content and records which global data each argument-table node
 * touches. Visit on the block content visits each net, each net visits its nodes through Accept,
 * and only ArgTableIn and ArgTableOut nodes with an ident are analysed. AnalyseIdent picks a
 * handler by ident kind, and the handlers record periphery, standard-memory or block accesses in
 * the shared visitor data. AddBlockAccess feeds each index ident back into AnalyseIdent as an
 * indirect usage, so nested index expressions are followed recursively. The visitor keeps no state
 * of its own, and all results go into the data argument.
 */
namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    using System;
    using System.Linq;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.Compiler;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

    internal class FGlobalAccessNodeVisitor : IFNodeVisitor<IPlainGlobalAccessesVisitorData, bool>
    {
        public bool Visit(IPlainSourceBlockContent blockContent, IPlainGlobalAccessesVisitorData data)
        {
            if (blockContent == null)
            {
                throw new ArgumentNullException("blockContent");
            }

            // All stops at the first false, but the net overload always returns true, so every net
            // is visited and the result is true.
            return blockContent.Nets.All(t => this.Visit(t, data));
        }

        public bool Visit(IFNet net, IPlainGlobalAccessesVisitorData data)
        {
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }

            // The result of Accept is ignored, so a node this visitor skips does not stop the rest
            // of the net.
            foreach (var node in net.FNodes)
            {
                node.Accept(this, data);
            }

            return true;
        }

        public bool Visit(IFNode node, IPlainGlobalAccessesVisitorData data)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // Only argument-table nodes are analysed; any other node type returns false and
            // records nothing.
            if (node.NodeType == FNodeType.ArgTableIn || node.NodeType == FNodeType.ArgTableOut)
            {
                this.AnalyzeNode(node, data);
                return true;
            }

            return false;
        }
        
        private void AnalyzeNode(IFNode node, IPlainGlobalAccessesVisitorData data)
        {
            // A node without an ident records nothing, and a node's own ident is always a direct
            // usage.
            if (node.HasIdent)
            {
                this.AnalyseIdent(node, data, node.Ident, UsageType.Direct);
            }
        }

        private void AnalyseIdent(IFNode node, IPlainGlobalAccessesVisitorData data, IIdentWrapper identWrapper, UsageType usageType)
        {
            if (identWrapper == null)
            {
                throw new ArgumentNullException("identWrapper");
            }

            // The kinds are tested in this order and the first match wins, so an ident containing
            // several kinds is handled only as the earliest one. An ident matching none records
            // nothing. The casts assume the wrapper implements the interface for its kind.
            if (identWrapper.IsAnyKindContaining(IdentKind.SimpleAccess))
            {
                this.AnalyzeSimpleAccess(node, (ISimpleAccessWrapper)identWrapper, data);
            }
            else if (identWrapper.IsAnyKindContaining(IdentKind.GlobalAccess))
            {
                this.AnalyzeGlobalAccess(node, (IGlobalAccessWrapper)identWrapper, data, usageType);
            }
            else if (identWrapper.IsAnyKindContaining(IdentKind.DBBlockAccess))
            {
                this.AnalyzeDBBlockAccess(node, identWrapper, data);
            }
            else if (identWrapper.IsAnyKindContaining(IdentKind.InterfaceAccess))
            {
                this.AnalyzeMultiInstanceAccess(node, (IInterfaceAccessWrapper)identWrapper, data, usageType);
            }
        }

        private void AnalyzeSimpleAccess(IFNode fNode, ISimpleAccessWrapper simpleAccess, IPlainGlobalAccessesVisitorData data)
        {
            // A fail-safe simple access becomes a periphery access over the node's modules: an
            // Input range gives Input and every other range gives Output. A standard simple access
            // is only noted against the node.
            if (simpleAccess.IsFailSafe)
            {
                data.AddPeripheryAccess(
                    fNode.UsedFModules, 
                    fNode, 
                    simpleAccess.Range == OperandRange.Input ? PeripheryType.Input : PeripheryType.Output);
            }
            else
            {
                data.AddStandardMemoryAccess(fNode);
            }
        }

        private void AnalyzeGlobalAccess(IFNode fNode, IGlobalAccessWrapper globalAccess, IPlainGlobalAccessesVisitorData data, UsageType usageType)
        {
            if (globalAccess.IsFailSafe)
            {
                //FModule-Behandlung
                if (fNode.UsedFModules.SingleOrDefault() != null)
                {
                    this.AddBlockAccess(fNode, globalAccess, globalAccess.DataMember, data, usageType, AccessType.StandardMemoryAccess);
                }
                else
                {
                    this.AddBlockAccess(
                        fNode,
                        globalAccess,
                        globalAccess.DataMember,
                        data,
                        usageType,
                        AccessType.StandardMemoryAccess);

                    this.GetContainedFDataMembers(globalAccess).ForEach(
                        t => this.AddBlockAccess(
                            fNode,
                            globalAccess,
                            t,
                            data,
                            usageType,
                            AccessType.StandardMemoryAccess));
                }

                return;
            }

            // A standard global access is recorded only when it names a member. It is then
            // recorded as an FModuleMemoryAccess for the member and for each of its contained
            // members.
            if (globalAccess.HasMember)
            {
                this.AddBlockAccess(
                        fNode,
                        globalAccess,
                        globalAccess.DataMember,
                        data,
                        usageType,
                        AccessType.FModuleMemoryAccess);

                this.GetContainedFDataMembers(globalAccess).ForEach(
                    t => this.AddBlockAccess(
                        fNode,
                        globalAccess,
                        t,
                        data,
                        usageType,
                        AccessType.FModuleMemoryAccess));
            }
        }

        private void AddBlockAccess(
            IFNode fNode, 
            IInterfaceAccessInfo accessIdent, 
            IFDataMember member, 
            IPlainGlobalAccessesVisitorData data, 
            UsageType usageType, 
            AccessType accessType)
        {
            data.AddBlockAccess(accessIdent, member, accessType, fNode, usageType);
            // When the CPU has the RtgUniquenessCheckInterlocking setting, index idents are not
            // followed. Otherwise each one is analysed again as an indirect usage, which can
            // recurse through further AddBlockAccess calls.
            if (fNode.FNet.ParentBlock.FBlock.FCpu.CustomerSpecificSettingsStorage.HasCustomerSpecificSetting(CustomerSpecificSettings.RtgUniquenessCheckInterlocking))
            {
                return;
            }

            foreach (var indexIdent in accessIdent.IndexIdents)
            {
                this.AnalyseIdent(fNode, data, indexIdent, UsageType.Indirect);
            }
        }

        private void AnalyzeMultiInstanceAccess(IFNode node, IInterfaceAccessWrapper multiiAccess, IPlainGlobalAccessesVisitorData data, UsageType usageType)
        {
            // A multi-instance access is accepted only as fail-safe; otherwise analysis stops with
            // an exception.
            if (!multiiAccess.IsFailSafe)
            {
                throw new InvalidOperationException("A multiinstance access must always be Failsafe, if it is accessed in a FBlock");
            }

            this.AddBlockAccess(
                node, 
                multiiAccess, 
                multiiAccess.DataMember, 
                data, 
                usageType, 
                AccessType.StandardMemoryAccess);

            this.GetContainedFDataMembers(multiiAccess).ForEach(
                t => this.AddBlockAccess(
                    node, 
                    multiiAccess, 
                    t, 
                    data, 
                    usageType, 
                    AccessType.StandardMemoryAccess));
        }

        private void AnalyzeDBBlockAccess(IFNode fNode, IIdentWrapper identWrapper, IPlainGlobalAccessesVisitorData data)
        {
            // A DB access is recorded only when it has a UDT, and then only the members of the
            // data block's interface are recorded, not the access itself. Fail-safe gives
            // StandardMemoryAccess, otherwise FModuleMemoryAccess. Index idents are not followed
            // here.
            if (identWrapper.HasUdt)
            {
                this.GetContainedFDataMembersForDBBlockAccess(identWrapper).ForEach(
                     t => data.AddBlockAccess(
                         identWrapper,
                         t,
                         identWrapper.IsFailSafe ? AccessType.StandardMemoryAccess : AccessType.FModuleMemoryAccess, 
                         fNode,
                         UsageType.Direct));
            }
        }

        /// <summary>
        /// Deferred iterator: nothing is read until it is enumerated, and a null block interface
        /// yields an empty sequence.
        /// </summary>
        private System.Collections.Generic.IEnumerable<IFDataMember> GetContainedFDataMembersForDBBlockAccess(IIdentWrapper identWrapper)
        {
            IContainedMembers containedMembers;
            if (this.TryGetDBBlockAccessInterface(identWrapper, out containedMembers))
            {
                foreach (var memberI in containedMembers.AllMembers)
                {
                    yield return memberI;
                }
            }
        }

        private bool TryGetDBBlockAccessInterface(IIdentWrapper identWrapper, out IContainedMembers containedMembers)
        {
            containedMembers = identWrapper.DataBlockBase.BlockInterface;
            return containedMembers != null;
        }

        private System.Collections.Generic.IEnumerable<IFDataMember> GetContainedFDataMembers(IInterfaceAccessInfo interfaceAccessInfo)
        {
            IContainedMembers containedMembers;
            // Yields nothing when the access has no data member or AreYouAUdtType returns false.
            // Because this is an iterator, a NotSupportedException from AreYouAUdtType only
            // surfaces while the sequence is being enumerated.
            if (this.TryGetGlobalAccessInterface(interfaceAccessInfo, out containedMembers) && this.AreYouAUdtType(interfaceAccessInfo, containedMembers))
            {
                foreach (var memberI in containedMembers.AllMembers)
                {
                    yield return memberI;
                }
            }
        }

        private bool TryGetGlobalAccessInterface(IInterfaceAccessInfo interfaceAccessInfo, out IContainedMembers containedMembers)
        {
            containedMembers = interfaceAccessInfo.DataMember;
            return containedMembers != null;
        }

        private bool AreYouAUdtType(IInterfaceAccessInfo interfaceAccessInfo, IContainedMembers containedMembers)
        {
            // A data member qualifies only when it is a UDT item record and the access's UDT can
            // be got and is fail-safe compliant. A block interface always qualifies, and any other
            // kind throws.
            var dataMember = containedMembers as IFDataMember;
            if (dataMember != null)
            {
                IUdt udt;
                return dataMember.AreYouA(DataMemberContext.UdtItemRecord) && interfaceAccessInfo.TryGetUdt(out udt)
                    && udt.IsFailsafeCompliant;
            }

            if (containedMembers is IBlockInterface)
            {
                return true;
            }

            throw new NotSupportedException();
        }
    }
}
