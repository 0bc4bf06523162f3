/*
 * Finds the failsafe communication a tree node reaches through a failsafe global data block
 * identifier. The block's extension is checked for a communication cover instance, and its
 * communication is collected when one is present. Any other node yields an empty set.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class UsedFCommunicationResolver : IUsedFCommunicationResolver
    {
        public IEnumerable<IFCommunication> ResolveFCommunications(IFNode fNode)
        {
            // At most one communication is added per node, so the returned set holds zero or one
            // entry.
            var usedFCommunications = new HashSet<IFCommunication>();

            // All three conditions must hold. HasIdent is tested first so that Ident is read only
            // when present.
            if (fNode.HasIdent && fNode.Ident.IsFailSafe &&
                fNode.Ident.IsAnyKindContaining(IdentKind.GlobalDB))
            {
                AddGlobalAccess(fNode.Ident, usedFCommunications);
            }

            return usedFCommunications;
        }

        private void AddGlobalAccess(IIdentWrapper identWrapper, HashSet<IFCommunication> usedFCommunications)
        {
            // DataBlockBase is cast directly to IFBlock. An extension that is not an
            // ICommunicationCoverInstance, or one without a communication, adds nothing.
            var communicationCoverInstance = ((IFBlock)identWrapper.DataBlockBase).FBlockExtension as ICommunicationCoverInstance;
            if (communicationCoverInstance != null && communicationCoverInstance.HasFCommunication)
            {
                usedFCommunications.Add(communicationCoverInstance.FCommunication);
            }
        }
    }
}
