using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLXRef;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.Model.BlockModels;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Consistency.XRef;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Consistency
{
	/// <summary>
	/// Provides the cross reference locations of an STL compile unit.
	/// </summary>
	internal class STLXRefOwner : IXRefOwner
	{
        /// <summary>
		/// A constant for the XRefOwnerId of the XRef info owner.
		/// </summary>
		private const string m_XRefOwnerId = "STL";

        #region Resource handler class

        /// <summary>
        /// This class handles the DOL resources.
        /// </summary>
        private sealed class RessourceHandler
            : IDisposable
        {
            /// <summary>
            /// Initializes a new instance of the RessourceHandler class.
            /// </summary>
            /// <param name="stlXRefOwner">The <see cref="STLXRefOwner">STLXRefOwner</see>) for which the resources schould be handled.</param>
            public RessourceHandler(STLXRefOwner stlXRefOwner)
            {
                if (stlXRefOwner == null)
                {
                    throw new ArgumentNullException("stlXRefOwner");
                }
                m_STLXRefOwner = stlXRefOwner;

                // The handler fills the owner's working fields while it lives and clears them in
                // Dispose, so they hold values only inside a using block.
                m_STLXRefOwner.m_IdentManager = (IIdentManager)m_STLXRefOwner.m_CompileUnit.Parent.IdentManager;

                // A fresh dictionary for every run, so locations are never carried over from an
                // earlier call.
                m_STLXRefOwner.m_KnownXRefLocations = new Dictionary<int, IList<CrossRefLocation>>();

                m_STLXRefOwner.m_BaseStatementListCompiler = GetNewAwlStatementListCompiler();
            }

            /// <summary>
            /// Gets a AwlStatementListCompiler instance sufficient for XRef analysis.
            /// </summary>
            /// <returns>a <see cref="AwlStatementListCompiler"/></returns>
            private AwlStatementListCompiler GetNewAwlStatementListCompiler()
            {
                var result = new AwlStatementListCompiler(m_STLXRefOwner.m_CompileUnit);

                // Configures the compiler for cross reference analysis; the meaning of the
                // individual flags is not shown here.
                result.SetXml(false, false, false, true, true);

                return result;
            }
            #region IDispose Members
            /// <summary>
            /// Dispose function.
            /// </summary>
            public void Dispose()
            {
                GC.SuppressFinalize(this);

                // Only the owner's fields are cleared here; the dictionary already handed out to
                // the caller stays valid.
                m_STLXRefOwner.m_IdentManager = null;
                m_STLXRefOwner.m_KnownXRefLocations = null;

                m_STLXRefOwner.m_BaseStatementListCompiler = null;
            }
            #endregion

            private readonly STLXRefOwner m_STLXRefOwner;
        }

        #endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="compileUnit">The compile unit.</param>
		public STLXRefOwner(ICompileUnitInternal compileUnit)
		{
			if (compileUnit == null)
			{
				throw new ArgumentNullException("compileUnit");
			}
			m_CompileUnit = compileUnit;
		}

		/// <summary>
		/// Interface implementation of XRefOwnerId property.
		/// </summary>
		public string XRefOwnerId
		{
			get { return m_XRefOwnerId; }
		}

        /// <inheritdoc />
        public int NetId
        {
            get
            {
                return m_CompileUnit.RefID;
            }
        }

		/// <summary>
		/// Interface implementation of GetXRefLocations method.
		/// </summary>
		/// <returns>The cross reference locations per ident ref id.</returns>
		public IDictionary<int, IList<CrossRefLocation>> GetXRefLocations()
		{
            // The returned dictionary is the one Dispose detaches from this owner, so each call
            // hands back its own result.
            using (new RessourceHandler(this))
            {
                // Null statements and empty or null location maps are skipped, and the maps of all
                // statements are flattened into one sequence of ident and location pairs.
                foreach (var keyValuePair in m_BaseStatementListCompiler.StatementArray
                        .Cast<IAwlStatement>()
                        .Where(a => a != null)
                        .Select(statement => new STLXRefUpdate(statement, m_CompileUnit, NetId))
                        .Select(a => a.GetExpectedLocations())
                        .Where(dictOfExpectedLocationsPerIdent => dictOfExpectedLocationsPerIdent != null
                            && dictOfExpectedLocationsPerIdent.Count > 0)
                        .SelectMany(dictOfExpectedLocationsPerIdent => dictOfExpectedLocationsPerIdent))
                {
                    foreach (var xRefLocation in keyValuePair.Value)
                    {
                        StoreXRefLocation(keyValuePair.Key, xRefLocation);
                    }
                }

			    return m_KnownXRefLocations;
            }
		}

		/// <summary>
		/// Stores a cross reference location for an ident.
		/// </summary>
		/// <param name="identRefId">The ref id of the ident.</param>
		/// <param name="xRefLocation">The location to store.</param>
		private void StoreXRefLocation(int identRefId, CrossRefLocation xRefLocation)
		{
			// Negative ref ids, such as -1 for an unresolved ident, are dropped.
			if (identRefId < 0)
			{
				return;
			}

			IList<CrossRefLocation> xRefLocations;
			// Locations for the same ident from several statements are collected in one list, in
			// statement order.
			if (!m_KnownXRefLocations.TryGetValue(identRefId, out xRefLocations))
			{
				xRefLocations = new List<CrossRefLocation>();
				m_KnownXRefLocations.Add(identRefId, xRefLocations);
			}

			xRefLocations.Add(xRefLocation);
		}
        /// <summary>
        /// Stores Ident Manager.
        /// </summary>
        private IIdentManager m_IdentManager;

        /// <summary>
        /// Stores List Compiler
        /// </summary>
        private BaseStatementListCompiler m_BaseStatementListCompiler;

        private readonly ICompileUnitInternal m_CompileUnit;

		private IDictionary<int, IList<CrossRefLocation>> m_KnownXRefLocations;

	}
}
