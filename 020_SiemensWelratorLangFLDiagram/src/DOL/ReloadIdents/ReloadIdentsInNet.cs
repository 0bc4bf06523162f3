/*
 * Checks and refreshes the ident objects that a net holds in its references, labels, call parts
 * (BlockIF) and instruction parts (GenericInterface). IdentsOfNet yields them lazily in that order
 * and skips nulls. RequiresReload reports whether any of them is marked deleted. ReloadIdents
 * replaces each one with the object the net's ident manager returns for its RefId.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.ReloadIdents {
    internal class ReloadIdentsInNet {
        private readonly IFLDNet m_Net;

        public ReloadIdentsInNet(IFLDNet net) {
            if (net == null) {
                throw new ArgumentNullException(nameof(net));
            }

            m_Net = net;
        }

        public IEnumerable<IIdent> IdentsOfNet {
            get {
                foreach (var ident in (from a in m_Net.References.Values select a.Ident).Where(a => a != null)) {
                    yield return ident;
                }

                foreach (var ident in (from a in m_Net.Labels.Values select a.Ident).Where(a => a != null)) {
                    yield return ident;
                }

                foreach (var blockIF in (from a in m_Net.Parts.Values where a.AsCallPart?.BlockIF != null select a.AsCallPart.BlockIF).Where(a => a != null)) {
                    yield return blockIF;
                }

                foreach (var genericInterface in (from a in m_Net.Parts.Values where a.AsInstructionPart?.GenericInterface != null select a.AsInstructionPart.GenericInterface).Where(a => a != null)) {
                    yield return genericInterface;
                }
            }
        }

        public bool RequiresReload() {
            // Any returns true at the first deleted ident, and the enumeration stops there.
            return IdentsOfNet.Any(a => a.IsDeleted);
        }

        /// <summary>
        /// Returns false at the first RefId the ident manager cannot resolve. Objects handled
        /// before that point keep their new value, the failing one is left null, and later ones are
        /// not touched. The method returns true only when every non-null ident was replaced.
        /// </summary>
        public bool ReloadIdents() {
            var identManager = m_Net.Dependency.IdentManager;

            foreach (var reference in m_Net.References.Values.Where(a => a.Ident != null)) {
                reference.Ident = identManager.Get(reference.Ident.RefId);

                if (reference.Ident == null) {
                    return false;
                }
            }

            foreach (var label in m_Net.Labels.Values.Where(a => a.Ident != null)) {
                label.Ident = identManager.Get(label.Ident.RefId);

                if (label.Ident == null) {
                    return false;
                }
            }

            foreach (var part in m_Net.Parts.Values.Where(a => a.AsCallPart != null && a.AsCallPart.BlockIF != null).Select(a => a.AsCallPart)) {
                // A null result passes through the cast to the check below. A non-null result of
                // another type throws InvalidCastException.
                part.BlockIF = (IBlockInterfaceInfo)identManager.Get(part.BlockIF.RefId);

                if (part.BlockIF == null) {
                    return false;
                }
            }

            foreach (var part in m_Net.Parts.Values.Where(a => a.AsInstructionPart != null && a.AsInstructionPart.GenericInterface != null).Select(a => a.AsInstructionPart)) {
                part.GenericInterface = (IInstruction)identManager.Get(part.GenericInterface.RefId);

                if (part.GenericInterface == null) {
                    return false;
                }
            }

            return true;
        }
    }
}
