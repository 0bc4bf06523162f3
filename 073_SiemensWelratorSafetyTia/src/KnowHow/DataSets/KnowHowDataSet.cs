/*
 * Holds the know-how lookup tables in one lazily built instance that every caller of GetInstance
 * shares. The Lazy factory constructs the object and calls CreateDataSetMembers before handing it
 * out, so the collections already exist when a property is first read. The DataSetAbstract base
 * drives the protected hooks. OnCreateDataSetMembers allocates the collections,
 * OnClearDataSetMembers empties them in place, OnFreeDataSetMembers drops them, and OnSelectReader
 * supplies an FKnowHowXmlReader. Properties return the live collections, not copies, so an entry
 * added through one reference is seen by every other user of the singleton.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Helpers;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.TagSystem.Interfaces;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Safety.Generation.Common.Utilities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.DataSets;
using Siemens.Welrator.Safety.Interface.KnowHow.Readers;
using Siemens.Welrator.Safety.Interface.KnowHow.Structs;
using Siemens.Welrator.Safety.Tia.KnowHow.Reader;
using Siemens.Welrator.SystemDiagnosis.Basics.Decode;
using Siemens.Welrator.Safety;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Safety.Tia.KnowHow.DataSets
{
    internal class KnowHowDataSet : DataSetAbstract, 
        IKnowHowDataSet
    {
        #region fields

        /// <summary>
        /// In its default mode Lazy runs this factory at most once, even under concurrent first
        /// access. If the factory throws, that exception is cached and rethrown on every later
        /// Value access.
        /// </summary>
        private static readonly Lazy<IKnowHowDataSet> s_KnowHowDataSetSingleton =
            new Lazy<IKnowHowDataSet>(() =>
            {
                var instance = new KnowHowDataSet();
                instance.CreateDataSetMembers();
                return instance;
            });

        /// <summary>
        /// Each collection field below is null until OnCreateDataSetMembers runs and null again
        /// after OnFreeDataSetMembers; the property getters return these references directly.
        /// </summary>
        private Dictionary<string, int>                              m_MapAllowedVarsDatatypes;
        private Dictionary<string, int>              m_MapTISOrder2ModeFInstalled;
        private Dictionary<string, int>              m_MapTISOrder2ModeFNotInstalled;
        private Dictionary<string, FailsafeKnowhowTreeop>            m_MapTreeOPDescr;
        private Dictionary<OperandRange, int>              m_MapValidAbsDataTypesOpd;
        private Dictionary<TypeClass, int>                   m_MapValidDataTypesVars;
        /// <summary>
        /// The two operation tables are sets because only membership is tested; a number is either
        /// present or not, and adding a duplicate has no effect.
        /// </summary>
        private HashSet<int>                                               m_MapValidFUPOp;
        private HashSet<int>                                               m_MapValidKOPOp;
        private Dictionary<int, string>                              m_MapValidOpFamily;
        private Dictionary<int, string>                             m_MapFProgLanguages;
        private Dictionary<TypeClass, int>                   m_MapValidSymDataTypesOpd;
        private Dictionary<string, string>                m_MapValidVarsDataTypeNames;

        private Dictionary<string, string>                m_MapLibToHwcnAttribute;

        /// <summary>
        /// A lookup for a FailsafeBlockType that has no entry throws KeyNotFoundException through
        /// the indexer, so callers need TryGetValue or ContainsKey when an entry may be absent.
        /// </summary>
        private IDictionary<FailsafeBlockType, IList<ProgrammingLanguage>> m_BlockItfCheckRelevantS7FTypes;
        private IList<FailsafeBlockType> m_BlockItfMultiInstExcludeS7FTypes;
        private IDictionary<Section, IList<TypeClass>> m_BlockItfSectionConfiguration;
        private IList<TypeClass> m_BlockItfArrayDataTypes;
        /// <summary>
        /// Values are typed as object, so a reader must cast each one to the type that was stored
        /// under its key.
        /// </summary>
        private IDictionary<string, object> m_ExtensionMap;
        #endregion

        #region methods

        /// <summary>
        /// <see cref="IKnowHowDataSet.GetInstance()"/>
        /// </summary>
        public static IKnowHowDataSet GetInstance()
        {
            // The first read of Value runs the factory; every later call returns that same
            // instance.
            return s_KnowHowDataSetSingleton.Value;
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        private KnowHowDataSet()
        {
        }
        #endregion

        #region properties

        /// <summary>
        /// <see cref="IKnowHowDataSet.MapTisOrderToMode"/>
        /// </summary>
        public Dictionary<string, int> MapTisOrderToMode
        {
            // Backed by the FInstalled table, while MapTisOrderToModeFNotInstalled reads a
            // separate table, so the two are filled and looked up independently.
            get { return m_MapTISOrder2ModeFInstalled; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.MapTisOrderToModeFNotInstalled"/>
        /// </summary>
        public Dictionary<string, int> MapTisOrderToModeFNotInstalled
        {
            get { return m_MapTISOrder2ModeFNotInstalled; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.MapTreeOPDescr"/>
        /// </summary>
        public Dictionary<string, FailsafeKnowhowTreeop> MapTreeOPDescr
        {
            get { return m_MapTreeOPDescr; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.MapValidAbsDataTypesOpd"/>
        /// </summary>
        public Dictionary<OperandRange, int> MapValidAbsDataTypesOpd
        {
            get { return m_MapValidAbsDataTypesOpd; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.MapValidDataTypesVars"/>
        /// </summary>
        public Dictionary<TypeClass, int> MapValidDataTypesVars
        {
            get { return m_MapValidDataTypesVars; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.MapValidFUPOp"/>
        /// </summary>
        public HashSet<int> MapValidFUPOp
        {
            get { return m_MapValidFUPOp; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.MapValidKOPOp"/>
        /// </summary>
        public HashSet<int> MapValidKOPOp
        {
            get { return m_MapValidKOPOp; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.MapValidOpFamily"/>
        /// </summary>
        public Dictionary<int, string> MapValidOpFamily
        {
            get { return m_MapValidOpFamily; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.MapFProgLanguages"/>
        /// </summary>
        public Dictionary<int, string> MapFProgLanguages
        {
            get { return m_MapFProgLanguages; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.MapValidSymDataTypesOpd"/>
        /// </summary>
        public Dictionary<TypeClass, int> MapValidSymDataTypesOpd
        {
            get { return m_MapValidSymDataTypesOpd; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.MapValidVarsDataTypeNames"/>
        /// </summary>
        public Dictionary<string, string> MapValidVarsDataTypeNames
        {
            get { return m_MapValidVarsDataTypeNames; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.MapLibToHwcnAttribute"/>
        /// </summary>
        public Dictionary<string, string> MapLibToHwcnAttribute
        {
            get { return m_MapLibToHwcnAttribute; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.BlockItfCheckRelevantS7FTypes"/>
        /// </summary>
        public IDictionary<FailsafeBlockType, IList<ProgrammingLanguage>> BlockItfCheckRelevantS7FTypes
        {
            get { return m_BlockItfCheckRelevantS7FTypes; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.BlockItfMultiInstExcludeS7FTypes"/>
        /// </summary>
        public IList<FailsafeBlockType> BlockItfMultiInstExcludeS7FTypes
        {
            get { return m_BlockItfMultiInstExcludeS7FTypes; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.BlockItfSectionConfiguration"/>
        /// </summary>
        public IDictionary<Section, IList<TypeClass>> BlockItfSectionConfiguration
        {
            get { return m_BlockItfSectionConfiguration; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.BlockItfArrayDataTypes"/>
        /// </summary>
        public IList<TypeClass> BlockItfArrayDataTypes
        {
            get { return m_BlockItfArrayDataTypes; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.ExtensionMap"/>
        /// </summary>
        public IDictionary<string, object> ExtensionMap
        {
            get { return m_ExtensionMap; }
        }

        /// <summary>
        /// <see cref="IKnowHowDataSet.SystemComponentsInfo"/>
        /// </summary>
        public IFailsafeSystemComponentsInfo SystemComponentsInfo
        { get; private set; }

        /// <summary>
        /// <see cref="IKnowHowDataSet.WorkMemoryReducingFactors"/>
        /// </summary>
        public Dictionary<string, float> WorkMemoryReducingFactors { get; private set; }

        /// <summary>
        /// <see cref="IDataSetBase.OnCreateDataSetMembers()"/>
        /// </summary>
        protected override bool OnCreateDataSetMembers()
        {
            // Every field gets a fresh, empty collection here, which makes the getters usable. The
            // result is true with no condition.
            m_MapAllowedVarsDatatypes = new Dictionary<string, int>();
            m_MapTreeOPDescr = new Dictionary<string, FailsafeKnowhowTreeop>();
            m_MapValidVarsDataTypeNames = new Dictionary<string, string>();
            m_MapValidDataTypesVars = new Dictionary<TypeClass, int>();
            m_MapValidAbsDataTypesOpd = new Dictionary<OperandRange, int>();
            m_MapValidFUPOp = new HashSet<int>();
            m_MapValidKOPOp = new HashSet<int>();
            m_MapTISOrder2ModeFInstalled = new Dictionary<string, int>();
            m_MapTISOrder2ModeFNotInstalled = new Dictionary<string, int>();
            m_MapValidSymDataTypesOpd = new Dictionary<TypeClass, int>();
            m_MapValidOpFamily = new Dictionary<int, string>();
            m_MapFProgLanguages = new Dictionary<int, string>();
            m_MapLibToHwcnAttribute = new Dictionary<string, string>();

            // The block interface tables are declared with interface types but backed by
            // Dictionary and List instances.
            m_BlockItfCheckRelevantS7FTypes = new Dictionary<FailsafeBlockType, IList<ProgrammingLanguage>>();
            m_BlockItfMultiInstExcludeS7FTypes = new List<FailsafeBlockType>();
            m_BlockItfSectionConfiguration = new Dictionary<Section, IList<TypeClass>>();
            m_BlockItfArrayDataTypes = new List<TypeClass>();
            m_ExtensionMap = new Dictionary<string, object>();

            // These two property-backed members are created together with the fields.
            SystemComponentsInfo = new FailsafeSystemComponentsInfo();
            WorkMemoryReducingFactors = new Dictionary<string, float>();

            return true;
        }

        /// <summary>
        /// <see cref="IDataSetBase.OnClearDataSetMembers()"/>
        /// </summary>
        protected override void OnClearDataSetMembers()
        {
            // The same collection objects are kept and emptied, so references that callers got
            // earlier through the properties stay valid and now see no content.
            // OnCreateDataSetMembers must have run first, otherwise the first Clear call throws
            // NullReferenceException.
            m_MapAllowedVarsDatatypes.Clear();
            m_MapTreeOPDescr.Clear();
            m_MapValidVarsDataTypeNames.Clear();
            m_MapValidDataTypesVars.Clear();
            m_MapValidAbsDataTypesOpd.Clear();
            m_MapValidFUPOp.Clear();
            m_MapValidKOPOp.Clear();
            m_MapTISOrder2ModeFInstalled.Clear();
            m_MapTISOrder2ModeFNotInstalled.Clear();
            m_MapValidSymDataTypesOpd.Clear();
            m_MapValidOpFamily.Clear();
            m_MapFProgLanguages.Clear();
            m_MapLibToHwcnAttribute.Clear();

            m_BlockItfCheckRelevantS7FTypes.Clear();
            m_BlockItfMultiInstExcludeS7FTypes.Clear();
            m_BlockItfSectionConfiguration.Clear();
            m_BlockItfArrayDataTypes.Clear();
            m_ExtensionMap.Clear();
        }

        /// <summary>
        /// <see cref="IDataSetBase.OnFreeDataSetMembers()"/>
        /// </summary>
        protected override void OnFreeDataSetMembers()
        {
            // After this the getters return null and OnClearDataSetMembers would throw until the
            // members are created again. References that callers already hold keep their contents.
            m_MapAllowedVarsDatatypes = null;
            m_MapTreeOPDescr = null;
            m_MapValidVarsDataTypeNames = null;
            m_MapValidDataTypesVars = null;
            m_MapValidAbsDataTypesOpd = null;
            m_MapValidFUPOp = null;
            m_MapValidKOPOp = null;
            m_MapTISOrder2ModeFInstalled = null;
            m_MapTISOrder2ModeFNotInstalled = null;
            m_MapValidSymDataTypesOpd = null;
            m_MapValidOpFamily = null;
            m_MapFProgLanguages = null;
            m_MapLibToHwcnAttribute = null;

            m_BlockItfCheckRelevantS7FTypes = null;
            m_BlockItfMultiInstExcludeS7FTypes = null;
            m_BlockItfSectionConfiguration = null;
            m_BlockItfArrayDataTypes = null;
            m_ExtensionMap = null;
        }

        /// <summary>
        /// <see cref="DataSetAbstract.OnSelectReader()"/>
        /// </summary>
        protected override IKnowHowReader OnSelectReader()
        {
            // A new reader object is created on every call; this class keeps no reader of its own.
            return new FKnowHowXmlReader();
        }
        #endregion
    }
}
