#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;

#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.UnitInformationCreator
{
    /// <summary>
    /// Base class for creation of debug information for a given unit.
    /// </summary>
    abstract internal class DebugUnitInformationCreatorBaseV12_0
        :
        IDebugUnitInformationCreator,
        IDebugUnitInformationCreatorForNUnit,
        IDebugInformationLangConvStlFbd
    {
        #region Fields

        /// <summary>
        /// The CompileUnitInformation to which this object belongs to.
        /// </summary>
        ICompileUnit m_CompileUnit;

        /// <summary>
        /// Reference to the debug symbol cache.
        /// </summary>
        IDebugBlockIdentCache m_DebugBlockIdentCache;

        IDebugInformationFactory m_DebugInformationFactory;

        /// <summary>
        /// Set from outside through DebugInformationNet; this class never assigns it itself and it
        /// stays null until set.
        /// </summary>
        DebugInformationNetBase m_DebugInformationNet;

        /// <summary>
        /// Keyed by element identity and type, so one element can carry several entries of
        /// different types but only one of each.
        /// </summary>
        Dictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> m_items = new Dictionary<DIInfoPair, IDebugInformationCollectionKeyProvider>();

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugUnitInformationCreatorBaseV12_0"/> class.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <param name="debugBlockIdentCache">The debug block ident cache.</param>
        /// <param name="debugInformationFactory">The debug information factory.</param>
        public DebugUnitInformationCreatorBaseV12_0(ICompileUnit compileUnit, IDebugBlockIdentCache debugBlockIdentCache, IDebugInformationFactory debugInformationFactory)
        {
            // All three dependencies are required; the fields are assigned only after every
            // argument has been checked, so a failed check leaves no partly built object.
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }

            if (debugBlockIdentCache == null)
            {
                throw new ArgumentNullException("debugBlockIdentCache");
            }

            if (debugInformationFactory == null)
            {
                throw new ArgumentNullException("debugInformationFactory");
            }

            m_CompileUnit = compileUnit;
            m_DebugBlockIdentCache = debugBlockIdentCache;
            m_DebugInformationFactory = debugInformationFactory;
        }

        #endregion // Constructors

        #region Properties

        public abstract IDebugInformationTree DebugInformationTree { get; set; }

        #endregion // Properties

        #region LangConv IDebugInformationLangConvStlFbd interface implementation

        void IDebugInformationLangConvStlFbd.Init()
        {
            // Get reference to the debug information from the CompileUnitInformation
            IDebugUnitInformation unitInfo = this.CompileUnit.DebugUnitInformation;

            // Loading runs only once per creator: entries already collected are never merged with
            // the stored data, and an empty or absent unit information leaves the collection
            // untouched.
            if ((unitInfo != null) && (this.DIElementsDictionary.Count == 0) && (!unitInfo.IsEmpty))
            {
                // Load debug information from CompileUnitInformation to elements
                IDebugInformationManager diManagerLangConv = new DebugInformationManagerV12_0(m_CompileUnit);
                Dictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> diDict = new Dictionary<DIInfoPair, IDebugInformationCollectionKeyProvider>();
                // The IsEmpty check repeats the guard above, so inside this branch the reader is
                // always requested; a null reader is never passed from here.
                if (diManagerLangConv.LoadDI(unitInfo.IsEmpty == true ? null : unitInfo.ReadFromXmlReader(), diDict) == true)
                {
                    foreach (var di in diDict.Values)
                    {
                        // Entries go through AddElementDI so that a duplicate identity and type in
                        // the loaded data raises DebugInformationException instead of silently
                        // replacing an entry.
                        this.AddElementDI(di);
                    }
                }
                else
                {
                    // A failed load leaves the collection empty rather than partly filled, so
                    // later collection starts from nothing instead of from a mix of loaded and new
                    // entries.
                    this.DIElementsDictionary.Clear();
                }
            }
        }

        void IDebugInformationLangConvStlFbd.Abort()
        {
            this.Abort();
        }

        #endregion

        #region Accessors

        protected IDebugInformationFactory DebugInformationFactory
        {
            get
            {
                return this.m_DebugInformationFactory;
            }
        }

        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "Used for UnitTest")]
        public IDebugBlockIdentCache DebugBlockIdentCache
        {
            get { return m_DebugBlockIdentCache; }
        }

        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "Used for UnitTest")]
        public ICollection<IDebugInformationCollectionKeyProvider> DIElements
        {
            get
            {
                // This is a view over the dictionary, not a copy; it changes whenever entries are
                // added, removed or cleared.
                return this.m_items.Values;
            }
        }

        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "Used for UnitTest")]
        public IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> DIElementsDictionary
        {
            get
            {
                return this.m_items;
            }
        }

        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "Used for UnitTest")]
        public DebugInformationNetBase DebugInformationNet
        {
            get
            {
                return this.m_DebugInformationNet;
            }
            set
            {
                this.m_DebugInformationNet = value;
            }
        }

        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "Used for UnitTest")]
        public ICompileUnit CompileUnit
        {
            get
            {
                return this.m_CompileUnit;
            }
        }

        #endregion // Accessors

        #region NUnit IDebugUnitInformationCreatorForNUnit interface implementation

        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "Used for UnitTest")]
        void IDebugUnitInformationCreatorForNUnit.CollectDIElementsFromElementsForLanguageConvert()
        {
            this.CollectDIElementsFromElementsForLanguageConvert();
        }

        IDebugInformationManager IDebugUnitInformationCreatorForNUnit.GetNewDebugInformationManager()
        {
            // Each call creates a separate manager bound to the same compile unit; no manager
            // instance is kept by this class.
            return new DebugInformationManagerV12_0(this.CompileUnit);
        }

        #endregion // NUnit  ICreateDebugUnitInformationForNUnit interface implementation

        #region Protected methods

        /// <summary>
        /// Saves this creator's debug information in a new instance of 
        /// DebugInfos.DebugInformation.DebugInformationManager and then deletes the debug information collected in this
        /// instance.
        /// </summary>
        /// <remarks>
        /// The debug information is saved for the compile unit registered at creation time.
        /// </remarks>
        protected virtual void StoreDebugInformationAfterConvert()
        {
            if (this.CompileUnit != null)
            {
                IDebugInformationManager dbgInfoManager = new DebugInformationManagerV12_0(this.CompileUnit);
                // DIElements is a live view of the dictionary values, so it must be saved before
                // the Clear below empties it.
                dbgInfoManager.SaveDI(DIElements);
                // Clearing after saving lets the same creator start a fresh collection without
                // storing old entries twice.
                DIElementsDictionary.Clear();
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Search for the debug information associated with the given elementID and type.
        /// </summary> 
        /// <param name="elementID">The elementID to look for.</param>
        /// <param name="type">The type to look for.</param>
        internal IDebugInformationCollectionKeyProvider GetElementDI(Int32 elementID, Type type)
        {
            IDebugInformationCollectionKeyProvider key;
            // A missing entry yields null rather than an exception, so callers must check the
            // result.
            if (!m_items.TryGetValue(new DIInfoPair(elementID, type), out key))
            {
                key = null;
            }
            return key;
        }

        /// <summary>
        /// Add debug information to the debug information collection of this object.
        /// </summary> 
        /// <param name="info">One IDebugInformationCollectionKeyProvider item to add.</param>
        public void AddElementDI(IDebugInformationCollectionKeyProvider info)
        {
            try
            {
                // Each element may hold one entry per type; a second entry with the same UId and
                // Type throws ArgumentException from the dictionary, which is rewrapped so callers
                // only need to handle DebugInformationException.
                m_items.Add(new DIInfoPair(info.UId, info.Type), info);
            }
            catch (ArgumentException ex)
            {
                throw new DebugInformationException("Failed to add DI", ex);
            }
        }

        /// <summary>
        /// Remove debug information from the debug information collection of this object.
        /// </summary> 
        /// <param name="info">Debug information which must be removed from the debug information collecion</param>
        public void RemoveElementDI(IDebugInformationCollectionKeyProvider info)
        {
            // Removing an entry that is not present does nothing and raises no error.
            m_items.Remove(new DIInfoPair(info));
        }

        /// <summary>
        /// Method for abort postprocessor run.
        /// </summary>
        public void Abort()
        {
            // Abort discards both the cached block identities and all collected entries, so
            // nothing from the aborted run is stored by a later save.
            this.m_DebugBlockIdentCache.Reset();
            this.m_items.Clear();
        }

        #endregion // Public methods

        /// <summary>
        /// Collects the debug information of the elements and stores it
        /// for the compile unit.
        /// </summary>
        protected void Save()
        {
            // Collection must come before storing, because storing saves and then clears whatever
            // is in the collection at that moment.
            this.CollectDIElementsFromElementsForLanguageConvert();
            this.StoreDebugInformationAfterConvert();
        }

        /// <summary>
        /// Creates the debug information for given compile unit and saves it in XML format.
        /// This function collects required debug information from encoding tree and creates it
        /// with help of factory. Optionally it creates debug information for user labels and merged
        /// networks and saves it as XML to unit information. This unit information has to be saved
        /// afterwards in order to persist the information with the unit.
        /// </summary>
        protected abstract void CollectDIElementsFromElementsForLanguageConvert();
    }
}
