/*
 * Builds the whole tree of idents that a given ident depends on at creation time, with each node
 * pairing an ident with the cross-reference location it is expected to have. Create constructs a
 * node and immediately calls InitDependencyTreeAndExpectedXRefLocation. That method inspects the
 * ident's kind and, for each related ident it finds, calls AddLocationsOfReferencedIdents, which
 * recurses through Create. Each child's expected location is derived from its parent's, sometimes
 * with a changed access kind or hidden flag. The delegate given to the root is handed unchanged to
 * every descendant, and AllXRefsCount sums nodes over the finished tree.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.Tree
{
    #region Using-Directives

    using CrossReference = Siemens.Welrator.Lang.CrossReference;
    using DOLExternal = Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
    using Ident = Siemens.Welrator.Lang.IdentManager;
    using System.Collections.Generic;

    #endregion
  
    /// <inheritdoc cref="DOLExternal.IIdentDependencyNode"/>
    internal class IdentDependencyNode : DOLExternal.IIdentDependencyNode
    {
        #region Fields

        /// <inheritdoc cref="DOLExternal.IIdentDependencyNode.ExpectedXRef"/>
        private readonly CrossReference.DOLExternal.CrossRefLocation? m_ExpectedXRef;

        /// <inheritdoc cref="DOLExternal.IIdentDependencyNode.Ident"/>
        private readonly Ident.DOLExternal.Ident.IIdent m_Ident;

        /// <summary>
        /// Collection of <see cref="DOLExternal.IIdentDependencyNode"/> which refer
        /// to <see cref="IdentDependencyNode.Ident"/>.
        /// </summary>
        private IList<DOLExternal.IIdentDependencyNode> m_LocationsOfReferencedIdents;

        /// <summary>
        /// A method which returns the appropriate cross references to check instruction <see cref="Ident.DOLInternal.Ident.IInstructionInternal"/>
        /// usage <see cref="Ident.DOLExternal.Ident.IInstructionUsage"/>.
        /// </summary>
        /// <remarks>
        /// For more information see at <see cref="GetBasicOrAndSymbolAccessKindType"/>.
        /// </remarks>
        private readonly GetBasicOrAndSymbolAccessKindType m_GetBasicOrAndSymbolAccessKind;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// The constructor is private so that every node goes through Create and is never returned
        /// without its children. The ident and the delegate must be non-null, while expectedXRef
        /// may be null for a node without an expected location.
        /// </summary>
        private IdentDependencyNode(
          Ident.DOLExternal.Ident.IIdent ident,
          CrossReference::DOLExternal.CrossRefLocation? expectedXRef,
          GetBasicOrAndSymbolAccessKindType getBasicOrAndSymbolAccessKind)
        {
            this.m_Ident = ident ?? throw new System.ArgumentNullException("ident");
            this.m_ExpectedXRef = expectedXRef;
            this.m_GetBasicOrAndSymbolAccessKind = getBasicOrAndSymbolAccessKind ?? throw new System.ArgumentNullException("getBasicOrAndSymbolAccessKind");
        }
        #endregion Constructor(s)

        #region Create Method(s)

        /// <summary>
        /// Creates a new instance of <see cref="IdentDependencyNode"/>.
        /// </summary>
        /// <param name="ident"></param>
        /// Params see <see cref="DOLExternal.IIdentDependencyNode"/> properties.
        /// <param name="expectedXRef"></param>
        /// Params see <see cref="DOLExternal.IIdentDependencyNode"/> properties.
        /// <param name="getBasicOrAndSymbolAccessKind"></param>
        /// Params see <see cref="GetBasicOrAndSymbolAccessKindType"/>.
        /// <returns>
        /// New instance was created with information from parameter.
        /// </returns>
        public static DOLExternal.IIdentDependencyNode Create(
          Ident::DOLExternal.Ident.IIdent ident,
          CrossReference::DOLExternal.CrossRefLocation? expectedXRef,
          GetBasicOrAndSymbolAccessKindType getBasicOrAndSymbolAccessKind)
        {
            var identDependencyNode = new IdentDependencyNode(
              ident: ident,
              expectedXRef: expectedXRef,
              getBasicOrAndSymbolAccessKind: getBasicOrAndSymbolAccessKind);

            // Children must be built before the node is returned, because
            // LocationsOfReferencedIdents is filled nowhere else and stays null if nothing is
            // added.
            identDependencyNode.InitDependencyTreeAndExpectedXRefLocation();

            return identDependencyNode;
        }

        /// <summary>
        /// Used in constructor <see cref="IdentDependencyNode.Create"/> to construct the whole tree.
        /// </summary>
        /// <remarks>
        /// After calling this method the object is completly initialized.
        /// </remarks>
        private void InitDependencyTreeAndExpectedXRefLocation()
        {
            // Index idents are gathered first across all nesting. The node's own ident is visited
            // but not added, because isIndexIdent is false.
            IList<Ident::DOLExternal.Ident.IIdent> indexIdents = new System.Collections.Generic.List<Ident::DOLExternal.Ident.IIdent>();
            this.GetAllIndexIdents(
                indexIdents: indexIdents,
                identToCheckForIndexIdents: this.Ident,
                isIndexIdent: false);

            if (indexIdents != null
            && indexIdents.Count > 0)
            {
                // All index idents share one expected location: the parent's location re-tagged as
                // Read, or null when the parent has none.
                System.Nullable<CrossReference::DOLExternal.CrossRefLocation> expectedXRef = this.GetExpectedIndexXRef();
                if (indexIdents != null
                && indexIdents.Count > 0)
                {
                    foreach (Ident::DOLExternal.Ident.IIdent ident in indexIdents)
                    {
                        this.AddLocationsOfReferencedIdents(ident, expectedXRef);
                    }
                }
            }

            // The following checks are independent, so an ident that implements several of these
            // interfaces gets children from each, appended in this order. A related ident that
            // comes back null adds no child.
            if (this.Ident is Ident::DOLExternal.Ident.IAddress address)
            {
                Ident::DOLExternal.Ident.IIdent storageIdent = address.IdentManager.Get(address.WelratorStorageRefID);
                if (storageIdent != null)
                {
                    // Storage, DB, interface-access and alarm-instance children inherit the
                    // parent's expected location unchanged.
                    this.AddLocationsOfReferencedIdents(storageIdent, m_ExpectedXRef);
                }
            }

            if (this.Ident is Ident::DOLExternal.Ident.IGlobalAccess globalAccess)
            {
                Ident::DOLExternal.Ident.IIdent dbIdent = this.Ident.IdentManager.Get(globalAccess.DBRefID);
                if (dbIdent != null)
                {
                    this.AddLocationsOfReferencedIdents(dbIdent, m_ExpectedXRef);
                }
            }

            // Unlike the manager lookups around it, the interface access ident is obtained from
            // the ident itself.
            if (this.Ident is Ident::DOLInternal.Ident.IIndirectDBAccess indirectDBAccess)
            {
                Ident::DOLExternal.Ident.IIdent interfaceAccessIdent = indirectDBAccess.GetInterfaceAccessIdent();
                if (interfaceAccessIdent != null)
                {
                    this.AddLocationsOfReferencedIdents(interfaceAccessIdent, m_ExpectedXRef);
                }
            }

            if (this.Ident is Ident::DOLExternal.Ident.IAlarm alarm)
            {
                Ident::DOLExternal.Ident.IIdent instanceIdent = this.Ident.IdentManager.Get(alarm.InstanceRefID);
                if (instanceIdent != null)
                {
                    this.AddLocationsOfReferencedIdents(instanceIdent, m_ExpectedXRef);
                }
            }

            if (this.Ident is Ident::DOLInternal.Ident.IStructuredTagAccess structuredTagAccess)
            {
                Ident::DOLExternal.Ident.IIdent blockIdent = structuredTagAccess.GetDataTypeBlock();
                if (blockIdent != null)
                {
                    // The data type block gets a copy of the parent's location with Hidden forced
                    // to true, or null when the parent has none.
                    this.AddLocationsOfReferencedIdents(
                       ident: blockIdent,
                       expectedXRef: m_ExpectedXRef == null ? (CrossReference::DOLExternal.CrossRefLocation?)null : new CrossReference.DOLExternal.CrossRefLocation
                       {
                           AccessKind = m_ExpectedXRef.Value.AccessKind,
                           LineNo = m_ExpectedXRef.Value.LineNo,
                           Name = m_ExpectedXRef.Value.Name,
                           NetId = m_ExpectedXRef.Value.NetId,
                           OperationId = m_ExpectedXRef.Value.OperationId,
                           UId = m_ExpectedXRef.Value.UId,
                           Hidden = true,
                       });
                }
            }

            // The referenced actual parameter is found by ReferenceOperandRefId and, unlike the
            // other children, is expected with its access kind rewritten to Symbol or Basic.
            if (this.Ident is Ident::DOLInternal.Ident.IReferenceOperand operand)
            {
                Ident::DOLExternal.Ident.IIdent actualParameterIdent = operand.IdentManager.Get(operand.ReferenceOperandRefId);
                if (actualParameterIdent != null)
                {
                    // This stays null when the parent has no expected location, so the referenced
                    // parameter then gets no expected location either.
                    CrossReference::DOLExternal.CrossRefLocation? newExpectedXRef = null;
                    if (m_ExpectedXRef != null)
                    {
                        // The delegate is asked about the parent's access kind with false as its
                        // second argument. If it returns a different kind, the child is expected
                        // as Symbol, otherwise as Basic, so a delegate that returns its input
                        // unchanged always yields Basic.
                        bool isSwitchBasicOrAndSymbol = m_GetBasicOrAndSymbolAccessKind(m_ExpectedXRef.Value.AccessKind, false) != m_ExpectedXRef.Value.AccessKind;
                        newExpectedXRef = new CrossReference::DOLExternal.CrossRefLocation
                        {
                            AccessKind = isSwitchBasicOrAndSymbol
                               ? CrossReference.DOLExternal.CrossRefAccessKind.Symbol
                               : CrossReference.DOLExternal.CrossRefAccessKind.Basic,
                            LineNo = m_ExpectedXRef.Value.LineNo,
                            Name = m_ExpectedXRef.Value.Name,
                            NetId = m_ExpectedXRef.Value.NetId,
                            OperationId = m_ExpectedXRef.Value.OperationId,
                            UId = m_ExpectedXRef.Value.UId,
                            Hidden = m_ExpectedXRef.Value.Hidden,
                        };
                    }

                    this.AddLocationsOfReferencedIdents(actualParameterIdent, newExpectedXRef);
                }
            }

            if (this.Ident is Ident::DOLExternal.Ident.INamedValueIdent namedValueIdent)
            {
                Ident::DOLExternal.Ident.IIdent typeIdent = namedValueIdent.IdentManager.Get(namedValueIdent.NamedValueTypeRefId);
                if (typeIdent != null)
                {
                    // ExpectedXRef returns m_ExpectedXRef, so the type ident also inherits the
                    // parent's location unchanged.
                    this.AddLocationsOfReferencedIdents(typeIdent, this.ExpectedXRef);
                }
            }
        }

        #endregion Create Method(s)

        #region Private Method(s)

        /// <summary>
        /// This method is called to find all index idents for <paramref name="identToCheckForIndexIdents"/>.
        /// </summary>
        /// <remarks>
        /// For more information see at <see cref="DOLExternal.IIdentDependencyNode.Ident"/>,
        /// <see cref="DOLExternal.IIdentDependencyNode.LocationsOfReferencedIdents"/>.
        /// </remarks>
        /// <param name="indexIdents">a collection of index idents</param>
        /// <param name="identToCheckForIndexIdents">the ident that should be checked for index idents once again</param>
        /// <param name="isIndexIdent"><see langword="true"/> if <paramref name="identToCheckForIndexIdents"/> is a index ident otherwise <see langword="false"/></param>
        private void GetAllIndexIdents(
            IList<Ident::DOLExternal.Ident.IIdent> indexIdents,
            Ident::DOLExternal.Ident.IIdent identToCheckForIndexIdents,
            bool isIndexIdent = true)
        {
            // Walks storage access objects depth-first: every RefId in their RefIdIndices is
            // resolved through the ident manager and visited in turn, so indices of indices are
            // collected too. The Contains check stops revisits, so an ident reachable along two
            // paths is listed once, and null lookups are ignored.
            if (identToCheckForIndexIdents != null
            && !indexIdents.Contains(identToCheckForIndexIdents))
            {
                // Only the starting ident is left out of the result. Every ident reached through
                // an index is recorded before its own indices are walked.
                if (isIndexIdent)
                {
                    indexIdents.Add(identToCheckForIndexIdents);
                }

                if (identToCheckForIndexIdents is Ident::DOLExternal.Ident.ISimaticStorage welratorStorageIdent
                && welratorStorageIdent?.BaseAccessObjects != null)
                {
                    foreach (Ident::DOLExternal.Ident.IBaseAccessObject baseAccessObject in welratorStorageIdent.BaseAccessObjects)
                    {
                        if (baseAccessObject.RefIdIndices != null)
                        {
                            foreach (int indexIdentRefId in baseAccessObject.RefIdIndices)
                            {
                                this.GetAllIndexIdents(
                                    indexIdents: indexIdents,
                                    identToCheckForIndexIdents: identToCheckForIndexIdents.IdentManager.Get(indexIdentRefId),
                                    isIndexIdent: true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calculates the x ref of a index ident.
        /// </summary>
        private CrossReference::DOLExternal.CrossRefLocation? GetExpectedIndexXRef()
        {
            // Every field is copied except AccessKind, which becomes Read. For example, a parent
            // location with UId 5 in net 3 gives a child location with UId 5 in net 3 and
            // AccessKind Read.
            CrossReference::DOLExternal.CrossRefLocation? expectedXRef = null;
            if (m_ExpectedXRef != null)
            {
                expectedXRef = new CrossReference::DOLExternal.CrossRefLocation
                {
                    AccessKind = CrossReference.DOLExternal.CrossRefAccessKind.Read,
                    LineNo = m_ExpectedXRef.Value.LineNo,
                    Name = m_ExpectedXRef.Value.Name,
                    NetId = m_ExpectedXRef.Value.NetId,
                    OperationId = m_ExpectedXRef.Value.OperationId,
                    UId = m_ExpectedXRef.Value.UId,
                    Hidden = m_ExpectedXRef.Value.Hidden,
                };
            }
            return expectedXRef;
        }
        #endregion Private Method(s)
        
        #region Private Method(s)

        /// <summary>
        /// Add ident which depends on member of <see cref="m_Ident"/> to member <see cref="m_LocationsOfReferencedIdents"/>.
        /// </summary>
        private void AddLocationsOfReferencedIdents(Ident::DOLExternal.Ident.IIdent ident, System.Nullable<CrossReference::DOLExternal.CrossRefLocation> expectedXRef)
        {
            // The child list is created on first use, so a node without related idents keeps a
            // null list, which AllXRefsCount and the logger both check for.
            if (m_LocationsOfReferencedIdents == null)
            {
                m_LocationsOfReferencedIdents = new System.Collections.Generic.List<DOLExternal.IIdentDependencyNode>();
            }
            // Create builds the child's own dependencies before the child is added, passing on the
            // same access-kind delegate.
            m_LocationsOfReferencedIdents.Add(IdentDependencyNode.Create(ident, expectedXRef, m_GetBasicOrAndSymbolAccessKind));
        }
        #endregion Private Method(s)

        #region Properties

        #region DOLExternal.IIdentDependencyNode

        /// <inheritdoc cref="DOLExternal.IIdentDependencyNode.AllXRefsCount"/>
        public int AllXRefsCount
        {
            get
            {
                // Counts this node plus all descendants: a root with two children, one of which
                // has a child of its own, gives 1 + 1 + (1 + 1) = 4. The sum is recomputed on
                // every read.
                int count = 1;
                if (this.LocationsOfReferencedIdents != null)
                {
                    foreach (DOLExternal.IIdentDependencyNode identDependencyNode in this.LocationsOfReferencedIdents)
                    {
                        count += identDependencyNode.AllXRefsCount;
                    }
                }
                return count;
            }
        }

        /// <inheritdoc cref="DOLExternal.IIdentDependencyNode.ExpectedXRef"/>
        public CrossReference::DOLExternal.CrossRefLocation? ExpectedXRef => m_ExpectedXRef;

        /// <inheritdoc cref="DOLExternal.IIdentDependencyNode.Ident"/>
        public Ident::DOLExternal.Ident.IIdent Ident => m_Ident;

        /// <inheritdoc cref="DOLExternal.IIdentDependencyNode.IdentRefId"/>
        public int IdentRefId => Ident?.RefId ?? 0;

        /// <inheritdoc cref="DOLExternal.IIdentDependencyNode.LocationsOfReferencedIdents"/>
        public System.Collections.Generic.IList<DOLExternal.IIdentDependencyNode> LocationsOfReferencedIdents => m_LocationsOfReferencedIdents;

        #endregion

        #endregion
    }
}
