namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentDepository
{
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using System.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.IdentManager;

    //this class wraps an existing LocalIdent for use in a deposit. It forwards all members functions except short term management related functions like
    //AddReference etc. and functions between IIdent and IDependent support. 
    class IdentDeposit : IIdentInternal
    {
        private readonly IIdent m_TheIdent;
        private readonly IdentDepository m_IdentDepository;

        protected IIdent MyIdent
        {
            get { return m_TheIdent; }
        }

        protected Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentDepository IdentDepository
        {
            get { return m_IdentDepository; }
        }

        // Flag is need to mark an ident as "unpurgeable".
        public bool IsUnpurgeable
        {
            get;
            set;
        }

        public IdentDeposit(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent realIdent, IdentDepository depository)
        {
            m_IdentDepository = depository;
            m_TheIdent = realIdent;
        }

        #region IIdent members

        public OperandScope Scope { get { return MyIdent.Scope; } }

        public string Name { get { return MyIdent.Name; } }

        public int RefId { get { return MyIdent.RefId; } }

        public IdentStates IdentState { get { return MyIdent.IdentState; } }

        public bool IsValid()
        {
            return MyIdent.IsValid();
        }

        // we don't want idents in a deposit to have locations.
        public int NumLocations { get { return 0; } }

        public IEnumerable<CrossRefLocation> Locations { get { return null; } }

        /// <summary>
        /// Location writes are accepted but ignored, so a later read shows nothing was stored.
        /// </summary>
        public void AddLocation(CrossRefLocation xrefLocation)
        {
            // we don't want idents in a deposit to have locations.
        }

        public void AddLocation(CrossRefLocation xrefLocation, bool exchangeXref)
        {
            // we don't want idents in a deposit to have locations.
        }

        /// <summary>
        /// Lookups always come back empty here: null for GetLocations and false for UpdateLocation.
        /// </summary>
        public IIdentXRefLookupResult GetLocations(int netID, int uid)
        {
            return null;
        }

        public bool UpdateLocation(CrossRefLocation xrefLocation)
        {
            return false;
        }

        public void DeleteLocation(int netId, int Uid)
        {
            // we don't want idents in a deposit to have locations.
        }

        public void DeleteLocation(CrossRefLocation xRefLocation)
        {
            // we don't want idents in a deposit to have locations.
        }

        public void CleanLocations()
        {
            // we don't want idents in a deposit to have locations.
        }

        /// <summary>
        /// Writes go through to the wrapped ident, so the flag is shared with every other holder of
        /// that ident.
        /// </summary>
        public virtual bool Used { get { return MyIdent.Used; } set { MyIdent.Used = value; } }

        public string Display()
        {
            return MyIdent.Display();
        }

        public bool FailSafe { get { return MyIdent.FailSafe; } }

        /// <summary>
        /// Yields null when the depository does not also implement IBaseIdentManager.
        /// </summary>
        public IBaseIdentManager IdentManager
        {
            get { return IdentDepository as IBaseIdentManager; }
        }

        #endregion

        #region short term management

        /// <summary>
        /// Casts the wrapped ident to Ident. Wrapping any other IIdent implementation makes this
        /// throw InvalidCastException, and the same holds for DeleteReference.
        /// </summary>
        public void AddReference()
        {
            ((Ident)MyIdent).TempRefCount++;
        }
        
        /// <summary>
        /// Counts down the real ident's TempRefCount, which lives on the wrapped Ident rather than
        /// on this wrapper. When it reaches zero or below, the wrapper is handed back to the
        /// depository. A call with no matching AddReference can drive the count below zero, and
        /// that still releases.
        /// </summary>
        public void DeleteReference()
        {
            ((Ident)MyIdent).TempRefCount--;

            if (((Ident)MyIdent).TempRefCount <= 0)
            {
                IdentDepository.ReleaseIdent(this);
            }
        }

        /// <summary>
        /// A deposit ident never reports itself as deleted, whatever state the wrapped ident is in.
        /// </summary>
        public bool IsDeleted { get { return false; } }

        /// <summary>
        /// Forwards to the wrapped ident, so the wrapped ident must also implement IIdentInternal.
        /// The IIdentInternal members below depend on this too.
        /// </summary>
        public bool IsValidForMake()
        {
            return ((IIdentInternal)MyIdent).IsValidForMake();
        }

        #endregion

        #region IIdentInternal members

        public IEnumerable<IIdent> GetXRefRelevantDependentIdents()
        {
            return ((IIdentInternal)MyIdent).GetXRefRelevantDependentIdents();
        }

        public IEnumerable<CrossRefLocation> GetXRefLocationsOfNetwork(int netId)
        {
            return ((IIdentInternal)MyIdent).GetXRefLocationsOfNetwork(netId);
        }

        public IList<IIdent> GetIdents_ThisIdent_DependsOn(bool withIndexIdents)
        {
            return ((IIdentInternal)MyIdent).GetIdents_ThisIdent_DependsOn(withIndexIdents);
        }

        /// <summary>
        /// Reading this property always throws InvalidOperationException.
        /// </summary>
        public int[] IdentDeps { get { throw new System.InvalidOperationException("this method is not intended to be in public use."); } }

        #endregion

        protected void ThrowNotAllowedActionForDepositIdentsException()
        {
            throw new IdentManagerException("This operation is not allowed for deposit idents.");
        }
    }
}
