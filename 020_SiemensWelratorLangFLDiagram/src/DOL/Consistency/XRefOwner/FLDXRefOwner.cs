/*
 * Collects, for one compile unit, the cross-reference locations of every ident its network uses,
 * grouped by the ident's RefId. GetXRefLocations opens a RessourceHandler, which builds a fresh
 * dictionary, a network (from the consistency-check cache or from the unit's XML) and a location
 * creator over that network. It then walks instruction parts, call parts, references, labels and
 * finally the network itself, storing one location for each element. Disposing the handler clears
 * the owner's per-run fields again. FLDXRefOwnerDlc creates one owner per compile unit.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics.Diagnostics;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.Consistency.XRef;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefLocationExpected;

using Siemens.Welrator.Lang.FLDiagram.SwTarget;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.XRefOwner
{
    internal class FLDXRefOwner : IXRefOwner
    {
        /// <summary>
        /// Its RefID is reported as NetId and is also used as the net id in placeholder locations.
        /// </summary>
        private readonly ICompileUnit m_CompileUnit;
        private const string m_XRefOwnerId = "FLD";

        /// <summary>
        /// This field and the two below are set only while a RessourceHandler is alive and are null
        /// otherwise, so StoreXRefLocation works only inside GetXRefLocations.
        /// </summary>
        private IFLDNet m_Net;
        private FLDXRefLocationCreator m_XRefCreator;
        private IDictionary<int, IList<CrossRefLocation>> m_KnownXRefLocations;

        public FLDXRefOwner(ICompileUnit compileUnit)
        {
            if (compileUnit == null) 
            { 
                throw new ArgumentNullException("compileUnit");
            }

            m_CompileUnit = compileUnit;
        }

        private sealed class RessourceHandler : IDisposable
        {
            private FLDXRefOwner m_FLDXRefOwner = null;

            public RessourceHandler(FLDXRefOwner fLDXRefOwner)
            {
                if (fLDXRefOwner == null)
                {
                    throw new ArgumentNullException("fLDXRefOwner");
                }

                m_FLDXRefOwner = fLDXRefOwner;
                InitNewRun();
            }

            private void InitNewRun()
            {
                // A new dictionary on every run keeps the results of an earlier call from mixing
                // into this one.
                m_FLDXRefOwner.m_KnownXRefLocations = new Dictionary<int, IList<CrossRefLocation>>();
                m_FLDXRefOwner.m_Net = GetNewFLDNet();
                // The creator is built after the network because it is given that network.
                m_FLDXRefOwner.m_XRefCreator = new FLDXRefLocationCreator(
                    m_FLDXRefOwner.m_CompileUnit.RefID, m_FLDXRefOwner.m_Net, m_FLDXRefOwner.m_CompileUnit);
            }

            private IFLDNet GetNewFLDNet()
            {
                IFLDNet net;
                var cache = m_FLDXRefOwner.m_CompileUnit.GetConsistencyCheckNetworkCache();
                if (cache != null)
                {
                    net = cache.GetOrCreateNetAndReadXMLAndCopy(null, null);
                }
                else
                {
                    net = new Net(m_FLDXRefOwner.m_CompileUnit);
                    net.Serialization.ReadXmlFromCompileUnit();
                }
                return net;
            }

            public void Dispose()
            {
                GC.SuppressFinalize(this);
                // Clearing the fields releases the network and creator after each run; a
                // dictionary already handed to a caller is only dropped from the owner.
                m_FLDXRefOwner.m_KnownXRefLocations = null;
                m_FLDXRefOwner.m_Net = null;
                m_FLDXRefOwner.m_XRefCreator = null;
            }
        }

        /// <summary>
        /// A null ident adds nothing. When the creator returns no location, a placeholder with
        /// access kind Unknown, this unit's RefID and the element's UId is stored instead, so the
        /// ident is still listed.
        /// </summary>
        private void StoreXRefLocation(IIdent ident, CrossRefLocation? expectedXRef, int uId)
        {
            if (ident == null)
            {
                return;
            }

            if (!expectedXRef.HasValue)
            {
                expectedXRef = new CrossRefLocation(CrossRefAccessKind.Unknown, 0, null, m_CompileUnit.RefID, 0, uId, false);
            }

            GetOrCreateListOfXRefLocationsOfIdent(ident).Add(expectedXRef.Value);
        }

        private IList<CrossRefLocation> GetOrCreateListOfXRefLocationsOfIdent(IIdent ident)
        {
            IList<CrossRefLocation> crossRefLocations;

            // The first location of an ident creates its list and later ones append to it;
            // duplicates are kept, in walk order.
            if (!m_KnownXRefLocations.TryGetValue(ident.RefId, out crossRefLocations))
            {
                crossRefLocations = new List<CrossRefLocation>();
                m_KnownXRefLocations.Add(ident.RefId, crossRefLocations);
            }

            return crossRefLocations;
        }

        public string XRefOwnerId
        {
            get { return m_XRefOwnerId; }
        }

        public int NetId
        {
            get { return m_CompileUnit.RefID; }
        }

        public IDictionary<int, IList<CrossRefLocation>> GetXRefLocations()
        {
            using (new RessourceHandler(this))
            {
                foreach (IFLDPart part in this.m_Net.Parts.Values)
                {
                    // A part that is neither an instruction part nor a call part contributes
                    // nothing.
                    if (part.AsInstructionPart != null)
                    {
                        this.StoreXRefLocation(part.AsInstructionPart.GenericInterface, this.m_XRefCreator.TryGetNewLocation(part.AsInstructionPart), part.AsInstructionPart.UId);
                    }
                    else if (part.AsCallPart != null)
                    {
                        this.StoreXRefLocation(part.AsCallPart.BlockIF, this.m_XRefCreator.TryGetNewLocation(part.AsCallPart), part.AsCallPart.UId);
                    }
                }

                foreach (IFLDReference reference in this.m_Net.References.Values)
                {
                    this.StoreXRefLocation(reference.Ident, this.m_XRefCreator.TryGetNewLocation(reference), reference.UId);
                }

                foreach (IFLDLabel label in this.m_Net.Labels.Values)
                {
                    this.StoreXRefLocation(label.Ident, this.m_XRefCreator.TryGetNewLocation(label), label.UId);
                }

                // The network itself is recorded only when both its RefId and UId are nonzero. Its
                // ident is looked up in the ident manager by that RefId.
                if (this.m_Net.RefId != 0 && this.m_Net.UId != 0)
                {
                    this.StoreXRefLocation(this.m_Net.Dependency.IdentManager.Get(this.m_Net.RefId), this.m_XRefCreator.TryGetNewLocation(this.m_Net), this.m_Net.UId);
                }

                // The reference is read before the using block disposes the handler, so the caller
                // receives the filled dictionary even though the field becomes null right after.
                return m_KnownXRefLocations;
            }
        }
    }

    /// <summary>
    /// Consistency provider implementation to create XRefOwner for FLD.
    /// </summary>
    internal class FLDXRefOwnerDlc : DlcBase, IXRefOwnerFactoryCompileUnit
    {
        /// <summary>
        /// Returns a new owner on each call; a null compile unit makes the constructor throw.
        /// </summary>
        public IXRefOwner CreateXRefOwner(ICompileUnit cu)
        {
            return new FLDXRefOwner(cu);
        }
    }
}
