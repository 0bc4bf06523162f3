using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Utilities
{
    /// <summary>
    /// Provides the IIdentDetails impl
    /// </summary>
    internal class IdentDetails : IIdentDetails
    {
        #region Members

        private int m_IdentRefId;
        private string m_Display;
        private IExternalReferenceInfo m_ExternalReference;
        private IList<CrossRefLocation> m_XRefLocations;
        private IList<CrossRefLocation> m_HiddenXRefLocations;
        #endregion

        #region Methods

        /// <summary>
        /// Analyzes the specified identifier.
        /// </summary>
        /// <param name="ident">The IIdent object.</param>
        public IdentDetails(IIdent ident)
        {
            Analyze(ident);
        }

        private void Analyze(IIdent ident)
        {
            m_IdentRefId = ident.RefId;
            // Display and the reference id are copied once here; later changes to the identifier
            // are not reflected in this snapshot.
            m_Display = ident.Display();

            m_XRefLocations = new PEList<CrossRefLocation>();
            m_HiddenXRefLocations = new PEList<CrossRefLocation>();

            // Each location goes to exactly one list, so the visible and hidden counts together
            // equal the number of locations.
            foreach (CrossRefLocation xRef in ident.Locations)
            {
                if (xRef.Hidden)
                {
                    m_HiddenXRefLocations.Add(xRef);
                }
                else
                {
                    m_XRefLocations.Add(xRef);
                }
            }

            // Requires the identifier to be the concrete Ident type; any other IIdent
            // implementation throws an InvalidCastException here.
            m_ExternalReference = ExternalReferenceInfoImpl.Analyze((Ident)ident);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the displayed name.
        /// </summary>
        /// <value>
        /// The displayed name.
        /// </value>
        public string Display
        {
            get
            {
                return m_Display;
            }
        }

        /// <summary>
        /// Gets the external reference information.
        /// </summary>
        /// <value>
        /// The external reference information.
        /// </value>
        /// <remarks>
        /// Attention CPP: Default generation to IExternalReferenceInfo already.
        /// </remarks>
        public IExternalReferenceInfo ExternalReferenceInfo
        {
            get
            {
                return m_ExternalReference;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has external reference.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance has external reference; otherwise, <c>false</c>.
        /// </value>
        public bool HasExternalReference
        {
            get
            {
                // False both for deleted or unresolved identifiers and for lookups whose outside
                // object was not found.
                return m_ExternalReference != null;
            }
        }

        /// <summary>
        /// Gets the Id of the IIdent object.
        /// </summary>
        /// <value>
        /// The Id of the IIdent object.
        /// </value>
        public int IdentRefId
        {
            get
            {
                return m_IdentRefId;
            }
        }

        /// <summary>
        /// Gets the total number of cross reference locations for this ident.
        /// </summary>
        /// <param name="hidden">
        ///   <c>true</c> give only hidden locations; otherwise, visible locations.
        /// </param>
        /// <returns>
        /// Number of the total locations.
        /// </returns>
        public int GetTotalNumberOfXrefLocations(bool hidden)
        {
            int numberOfEntries = 0;
            if (hidden)
            {
                numberOfEntries += m_HiddenXRefLocations.Count;
            }
            else
            {
                numberOfEntries += m_XRefLocations.Count;
            }

            return numberOfEntries;
        }

        /// <summary>
        /// Generator to get the all cross reference location for the identifier.
        /// </summary>
        /// <param name="hidden">
        ///   <c>true</c> give only hidden locations; otherwise, visible locations.
        /// </param>
        /// <returns>
        /// An enumeration of cross reference locations.
        /// </returns>
        public IEnumerable<CrossRefLocation> GetXrefLocationsForIdent(bool hidden)
        {
            if (hidden)
            {
                // Returns the stored list itself, so callers that cast it back to a list could
                // change this instance's contents.
                return m_HiddenXRefLocations;
            }
            else
            {
                return m_XRefLocations;
            }
        }
        #endregion
    }

    #region Extensions

    /// <summary>
    /// Ident extension methods for the temporary and persistent test.
    /// </summary>
    internal static class IdentExtensions
    {
        /// <summary>
        /// Provides updated status of the ident by reloading it from the ident manager.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <returns>Updated ident.</returns>
        public static IIdent ReloadIdent(this IIdent ident)
        {
            // Returns whatever the manager currently holds for this id, which may differ from the
            // instance passed in.
            return ident.IdentManager.Get(ident.RefId);
        }

        /// <summary>
        /// Determines whether the specified reference id is temporary.
        /// </summary>
        /// <param name="refId">The reference id.</param>
        /// <returns>
        ///   <c>true</c> if temporary; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTemporary(this DACPrivate.DataAbstraction.RefId refId)
        {
            // Negative ids mark temporary identifiers and positive ids persistent ones; zero is
            // neither.
            return (int)refId < 0;
        }

        /// <summary>
        /// Determines whether the specified reference id is valid.
        /// </summary>
        /// <param name="refId">The reference id.</param>
        /// <returns>
        ///   <c>true</c> if valid; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsPersistent(this DACPrivate.DataAbstraction.RefId refId)
        {
            return (int)refId > 0;
        }

        /// <summary>
        /// Determines whether the specified reference id is temporary.
        /// </summary>
        /// <param name="refId">The reference id.</param>
        /// <returns>
        ///   <c>true</c> if temporary; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTemporary(this int refId)
        {
            return refId < 0;
        }

        /// <summary>
        /// Determines whether the specified reference id is valid.
        /// </summary>
        /// <param name="refId">The reference id.</param>
        /// <returns>
        ///   <c>true</c> if valid; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsPersistent(this int refId)
        {
            return refId > 0;
        }

        /// <summary>
        /// Determines whether the specified Ident is temporary.
        /// </summary>
        /// <param name="ident">The Ident.</param>
        /// <returns>
        ///   <c>true</c> if temporary; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTemporary(this IIdent ident)
        {
            return ident.RefId < 0;
        }

        /// <summary>
        /// Determines whether the specified Ident is valid.
        /// </summary>
        /// <param name="ident">The Ident.</param>
        /// <returns>
        ///   <c>true</c> if valid; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsPersistent(this IIdent ident)
        {
            return ident.RefId > 0;
        }

        /// <summary>
        /// Hides a cross reference.
        /// </summary>
        /// <param name="xRef">The cross reference.</param>
        /// <returns>A new cross reference that has the hided property set.</returns>
        public static CrossRefLocation Hide(this CrossRefLocation xRef)
        {
            // Copies every field and sets the hidden flag, leaving the original location
            // unchanged.
            return new CrossRefLocation(xRef.AccessKind, xRef.LineNo, xRef.Name, xRef.NetId, xRef.OperationId, xRef.UId, true);
        }

        /// <summary>
        /// True only for the symbolic path access kinds listed; every other access kind gives
        /// false.
        /// </summary>
        public static bool IsSymbInfoPathAccess(this CrossRefLocation xRef)
        {
            switch (xRef.AccessKind)
            {
                case CrossRefAccessKind.BlockInDbSymbPathAccess:
                case CrossRefAccessKind.BlockDataForFioSymbPathAccess:
                case CrossRefAccessKind.TypeSymbPathAccess:
                case CrossRefAccessKind.MethodSymbPathAccess:
                case CrossRefAccessKind.VariableSymbPathAccess:
                case CrossRefAccessKind.ExtEnumSymbPathAccess:
                case CrossRefAccessKind.ConstantSymbPathAccess:
                    return true;
                default:
                    break;
            }

            return false;
        }
    }

    #endregion
}
