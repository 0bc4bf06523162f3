namespace Siemens.Welrator.PlcLanguages.BlockLogic.UpdateAllCalls
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Block.Compiler;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

    /// <summary>
    /// Instance count of different types that gets updated in a code block.
    /// </summary>
    internal class UpdatedInstancesCount
    {
        #region private fields

        /// <summary>
        /// List of Interface Access References
        /// </summary>
        private IList<int> m_InterfaceAccesses;

        /// <summary>
        /// List of Global Access References
        /// </summary>
        private IList<int> m_GlobalAccesses;

        /// <summary>
        /// List of DB References
        /// </summary>
        private IList<int> m_DBBlocks;

        #endregion

        public UpdatedInstancesCount()
        {
        }

        #region properties

        /// <summary>
        /// Returns the list itself, not a copy, and null when nothing has been added yet.
        /// </summary>
        public IList<int> InterfaceAccesses
        {
            get
            {
                return m_InterfaceAccesses;
            }
        }

        public IList<int> GlobalAccesses
        {
            get
            {
                return m_GlobalAccesses;
            }
        }

        public IList<int> DBBlocks
        {
            get
            {
                return m_DBBlocks;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Add all reference ids of ident to interface class list
        /// </summary>
        /// <param name="refId">reference id of ident</param>
        public void AddInterfaceAccess(int refId)
        {
            // The list is created on the first add, so the property stays null until an id of this
            // kind is added.
            if (this.m_InterfaceAccesses == null)
            {
                this.m_InterfaceAccesses = new List<int>();
            }

            // Each reference id is kept only once, so the list length is the number of distinct
            // instances. Adding ids 5, 5 and 7 gives two entries.
            if (!this.m_InterfaceAccesses.Contains(refId))
            {
                this.m_InterfaceAccesses.Add(refId);
            }
        }

        /// <summary>
        /// Add all reference ids of ident to global class list 
        /// </summary>
        /// <param name="refId">reference id of ident</param>
        public void AddGlobalAccess(int refId)
        {
            if (this.m_GlobalAccesses == null)
            {
                this.m_GlobalAccesses = new List<int>();
            }

            if (!this.m_GlobalAccesses.Contains(refId))
            {
                this.m_GlobalAccesses.Add(refId);
            }
        }

        /// <summary>
        /// Add all reference ids of ident to DB block list
        /// </summary>
        /// <param name="refId">reference id of ident</param>
        public void AddDBBlock(int refId)
        {
            if (this.m_DBBlocks == null)
            {
                this.m_DBBlocks = new List<int>();
            }

            if (!this.m_DBBlocks.Contains(refId))
            {
                this.m_DBBlocks.Add(refId);
            }
        }

        /// <summary>
        /// Add UpdateAllCallsStructure
        /// </summary>
        /// <param name="updateAllCallsStructure">UpdateAllCalls Structure</param>
        /// <param name="identManager">Ident Manager</param>
        /// <returns>Updated Instances Count</returns>
        public UpdatedInstancesCount Add(UpdateAllCallsStructure updateAllCallsStructure, IIdentManager identManager)
        {
            // Both arguments are checked before the loop, so a null argument leaves all three
            // lists unchanged.
            if (updateAllCallsStructure == null)
            {
                throw new ArgumentNullException("updateAllCallsStructure");
            }

            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            // Each instance is looked up by its reference id and sorted into one list by its ident
            // type; an ident that is none of the three types is not counted.
            foreach (IInstanceToUpdateInfo instanceInfo in updateAllCallsStructure.InstanceToUpdateInfo)
            {
                IIdent ident = identManager.Get(instanceInfo.InstanceIdentRefId);
                // The type checks run in this order, so an ident that matches more than one type
                // is counted only under the first one that matches.
                if (ident is IDBBlock)
                {
                    AddDBBlock(ident.RefId);
                }
                else if (ident is IInterfaceAccess)
                {
                    AddInterfaceAccess(ident.RefId);
                }
                else if (ident is IGlobalAccess)
                {
                    AddGlobalAccess(ident.RefId);
                }
            }

            // Returns this same object, so calls can be chained and several structures can be
            // added into one count.
            return this;
        }

        #endregion
    }
}
