/*
 * Pins a set of idents, and every ident reachable from them through storage, address, DB,
 * interface, alarm-instance and data-type links, by adding one temporary cross reference location
 * to each. The constructor does the pinning at once, and Dispose deletes the location again, so
 * the pin lasts for a using scope. Linked idents are first found by a recursive walk that sorts
 * idents into roots and linked ones. Only idents that got the location from this instance are
 * recorded, and only they are cleaned up.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefContainer
{
    /// <summary>
    /// Pins the given idents and the idents linked to them by adding a temporary cross reference location,
    /// which is removed again on dispose.
    /// </summary>
    internal sealed class PinIdentsWithTempXRefLocation : IDisposable
    {
        /// <summary>
        /// Net id given to every temporary location, and the one used to find and delete it again.
        /// </summary>
        private readonly int m_NetId;

        /// <summary>
        /// Only idents that lacked the location and got it here, so Dispose never deletes a
        /// location that was there before.
        /// </summary>
        private IList<IIdent> m_IdentsWhereTheNewXRefLocationWasAdded;

        private readonly IList<IIdent> m_IdentsToPin;

        private IIdentInfo m_IdentInfo;

        /// <summary>
        /// A null identInfo throws, but identsToPin may be null or empty, in which case nothing is
        /// pinned.
        /// </summary>
        public PinIdentsWithTempXRefLocation(IIdentInfo identInfo, int netId, IList<IIdent> identsToPin)
        {
            if (identInfo == null) throw new ArgumentNullException(nameof(identInfo));
            m_IdentInfo = identInfo;
            m_NetId = netId;
            m_IdentsToPin = identsToPin;
            DoPinIdents();
        }

        private IIdentInfo IdentInfo => m_IdentInfo;

        private CrossRefLocation GetTempXRefLocation()
        {
            // A new location is built from the same arguments on each call, so the delete step
            // looks it up by the same NetId and UId that the add step checked.
            return new CrossRefLocation(CrossRefAccessKind.Unknown, 0, null, m_NetId, 0, 5, true);
        }

        private void DoPinIdents()
        {
            // Add idents...
            m_IdentsWhereTheNewXRefLocationWasAdded = AddXRefToIdentsIfItDoesNotExistYet();
        }

        private void UndoPinIdents()
        {
            // delete all temporary xreflocations
            DeleteXRefFromIdents();
        }

        /// <summary>
        ///  Adds xref to all idents contained in the list if it is not already present in the ident.
        /// </summary>
        private IList<IIdent> AddXRefToIdentsIfItDoesNotExistYet()
        {
            // Idents are skipped if they are null, have RefId 0 or less, or already have a
            // location with this NetId and UId. Roots are handled before linked idents.
            var crossRefLocation = GetTempXRefLocation();
            IList<IIdent> addedIdents = new List<IIdent>();

            IList<IIdent> rootIdents;
            IList<IIdent> linkedIdents;

            // The two lists never share an ident, and the HasValue check would also stop a second
            // add to the same ident.
            SplitIntoRootAndLinkedIdents(m_IdentsToPin, out rootIdents, out linkedIdents);

            if (rootIdents != null && rootIdents.Count > 0)
            {
                foreach (var ident in rootIdents)
                {
                    if (!IdentInfo.GetXRefLocationFromIdent(ident, crossRefLocation.NetId, crossRefLocation.UId).HasValue)
                    {
                        if (ident != null && ident.RefId > 0)
                        {
                            ident.AddLocation(crossRefLocation);
                            addedIdents.Add(ident);
                        }
                    }
                }
            }

            if (linkedIdents != null && linkedIdents.Count > 0)
            {
                foreach (var ident in linkedIdents)
                {
                    if (!IdentInfo.GetXRefLocationFromIdent(ident, crossRefLocation.NetId, crossRefLocation.UId).HasValue)
                    {
                        if (ident != null && ident.RefId > 0)
                        {
                            ident.AddLocation(crossRefLocation);
                            addedIdents.Add(ident);
                        }
                    }
                }
            }

            return addedIdents;
        }

                /// <summary>
                /// Both out lists are always created, even for null input, so callers can read them
                /// without null checks.
                /// </summary>
                private void SplitIntoRootAndLinkedIdents(IList<IIdent> idents, out IList<IIdent> rootIdents, out IList<IIdent> linkedIdents)
        {
            rootIdents = new List<IIdent>();
            linkedIdents = new List<IIdent>();

            if (idents != null && idents.Count > 0)
            {
                foreach (var ident in idents)
                {
                    UpdateForRootIdent(ident, rootIdents, linkedIdents);
                }
            }
        }

        /// <summary>
        /// Example with input [B, A] where A links to B: B is first added as a root, then A is
        /// added as a root, and A's walk moves B from the roots to the linked list. The result is
        /// roots {A} and linked {B}, the same as for input [A, B].
        /// </summary>
        private void UpdateForRootIdent(IIdent ident, IList<IIdent> rootIdents, IList<IIdent> linkedIdents)
        {
            if (ident != null)
            {
                // An ident already reached as someone's link stays out of the root list even when
                // it was passed in directly.
                if (linkedIdents.Contains(ident))
                {
                    // already linked: not a root ident
                    if (rootIdents.Contains(ident))
                    {
                        rootIdents.Remove(ident);
                    }
                }
                else
                {
                    // add to rootIdents if not yet contained in linked or root
                    if (!rootIdents.Contains(ident))
                    {
                        rootIdents.Add(ident);
                    }
                }

                // Links are walked even when the ident was already seen, but the walk stops at
                // once for links that are already in linkedIdents.
                foreach (var linkedIdent in GetLinkedIdents(ident)) // maybe there are several different accesses to one DB DBX12.7 and DBX12.8 although the same DB is accessed.
                {
                    UpdateForLinkedIdent(linkedIdent, rootIdents, linkedIdents);
                }
            }
        }

        /// <summary>
        /// Lazy iterator. One ident can match several of the interface checks below and then yields
        /// a link from each.
        /// </summary>
        private IEnumerable<IIdent> GetLinkedIdents(IIdent ident)
        {
            // If the ident has no manager, the conditional calls below return null and no link is
            // yielded for these kinds.
            var identManager = (IIdentManager)ident?.IdentManager;

            // A storage ident yields every ident named in the RefIdIndices of each of its base
            // access objects. Ref ids that the manager cannot resolve are dropped.
            if (ident is ISimaticStorage)
            {
                if ((ident as ISimaticStorage).BaseAccessObjects?.Length > 0)
                {
                    foreach (var baseAccessObject in (ident as ISimaticStorage).BaseAccessObjects)
                    {
                        if (baseAccessObject != null && baseAccessObject.RefIdIndices?.Length > 0)
                        {
                            foreach (var linkedIdentRefId in baseAccessObject.RefIdIndices)
                            {
                                var linkedIdent = ((IBaseIdentManager)identManager)?.Get(linkedIdentRefId);
                                if (linkedIdent != null)
                                {
                                    yield return linkedIdent;
                                }
                            }
                        }
                    }
                }
            }

            if (ident is IAddress)
            {
                var linkedIdent = ((IBaseIdentManager)identManager)?.Get((ident as IAddress).WelratorStorageRefID);
                if (linkedIdent != null)
                {
                    yield return linkedIdent;
                }
            }

            if (ident is IGlobalAccess)
            {
                var linkedIdent = ((IBaseIdentManager)identManager)?.Get((ident as IGlobalAccess).DBRefID);
                if (linkedIdent != null)
                {
                    yield return linkedIdent;
                }
            }

            // These links come from the ident itself and not from the manager, so they are found
            // even without a manager.
            if (ident is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IIndirectDBAccess)
            {
                var linkedIdent = (ident as Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IIndirectDBAccess).GetInterfaceAccessIdent();
                if (linkedIdent != null)
                {
                    yield return linkedIdent;
                }
            }

            if (ident is IAlarm)
            {
                var linkedIdent = ((IBaseIdentManager)identManager)?.Get((ident as IAlarm).InstanceRefID);
                if (linkedIdent != null)
                {
                    yield return linkedIdent;
                }
            }

            if (ident is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IStructuredTagAccess)
            {
                var linkedIdent = (ident as Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IStructuredTagAccess).GetDataTypeBlock();
                if (linkedIdent != null)
                {
                    yield return linkedIdent;
                }
            }
        }

        /// <summary>
        /// A link demotes a root, so an ident reachable from another input ident is pinned as
        /// linked and not as a root.
        /// </summary>
        private void UpdateForLinkedIdent(IIdent linkedIdent, IList<IIdent> rootIdents, IList<IIdent> linkedIdents)
        {
            if (linkedIdent != null)
            {
                if (rootIdents.Contains(linkedIdent))
                {
                    rootIdents.Remove(linkedIdent);
                }
                // Return before adding and recursing: this check ends cycles such as two idents
                // that link to each other.
                if (linkedIdents.Contains(linkedIdent))
                {
                    return;
                }
                linkedIdents.Add(linkedIdent);
                
                // The walk stops when linkedIdent was already in the list, since its links were
                // walked then. The Contains checks keep the lists free of duplicates.
                foreach (var linkedIdent2 in GetLinkedIdents(linkedIdent))  // maybe there are several different accesses to one DB DBX12.7 and DBX12.8 although the same DB is accessed.
                {
                    UpdateForLinkedIdent(linkedIdent2, rootIdents, linkedIdents);
                }
            }
        }

        private void DeleteXRefFromIdents()
        {
            // A fresh location is used only for its NetId and UId, which match those of the
            // location added in the add step.
            var crossRefLocation = GetTempXRefLocation();
            var addedIdents = m_IdentsWhereTheNewXRefLocationWasAdded;

            if (addedIdents != null && addedIdents.Count > 0)
            {
                foreach (var addedIdent in addedIdents)
                {
                    addedIdent?.DeleteLocation(crossRefLocation.NetId, crossRefLocation.UId);
                }
                // Clearing the list makes a second Dispose do nothing, since no idents are left to
                // delete from.
                addedIdents.Clear();
            }
        }

        /// <summary>
        /// Idents are unpinned only here. Without a call to Dispose the temporary locations stay on
        /// the idents.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// There is no finalizer, so the disposing false path never removes locations. Ident
        /// cleanup only happens on an explicit Dispose.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                UndoPinIdents();
            }
        }
   }
}
