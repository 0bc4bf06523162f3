/*
 * Keeps the library element inputs, the value supply information and the block identity
 * assignments in one lazily built, shared instance. The Lazy factory creates the object and runs
 * CreateDataSetMembers before anyone can reach it. The base class's hooks allocate, empty or drop
 * the collections, and OnSelectReader supplies an FLibraryKnowHowXmlReaderPlus. The properties
 * hand out the live collections, so changes made by one caller are seen by all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Safety.Generation.Common.Utilities;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;
using Siemens.Welrator.Safety.Interface.KnowHow.DataSets;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.KnowHow.Readers;
using Siemens.Welrator.Safety.Tia.KnowHow.Reader;

namespace Siemens.Welrator.Safety.Tia.KnowHow.DataSets
{
    internal class LibraryDataSetPlus : DataSetAbstract, ILibraryDataSetPlus
    {
        #region fields

        /// <summary>
        /// In its default mode Lazy runs this factory at most once, even under concurrent first
        /// calls; a thrown exception is cached and rethrown on each later access.
        /// </summary>
        private static readonly Lazy<ILibraryDataSetPlus> s_LkbDataSetSingleton =
            new Lazy<ILibraryDataSetPlus>(() =>
            {
                var instance = new LibraryDataSetPlus();
                instance.CreateDataSetMembers();
                return instance;
            });

        private List<ILibElementInput> m_LkbInputs;

        /// <summary>
        /// Keyed by string; adding a key twice with Add throws ArgumentException, while assigning
        /// through the indexer replaces the earlier value.
        /// </summary>
        private Dictionary<string, IValueSupplyInfo> m_ValueSupplyInfos;

        #endregion

        #region methods

        /// <summary>
        /// <see cref="ILibraryDataSetPlus.GetInstance()"/>
        /// </summary>
        public static ILibraryDataSetPlus GetInstance()
        {
            return s_LkbDataSetSingleton.Value;
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        private LibraryDataSetPlus()
        {
        }
        #endregion

        #region properties

        /// <summary>
        /// <see cref="ILibraryDataSetPlus.LkbInputs"/>
        /// </summary>
        public List<ILibElementInput> LkbInputs
        {
            get { return m_LkbInputs; }
        }

        /// <summary>
        /// <see cref="ILibraryDataSetPlus.ValueSupplyInfos"/>
        /// </summary>
        public Dictionary<string, IValueSupplyInfo> ValueSupplyInfos
        {
            get { return m_ValueSupplyInfos; }
        }

        /// <summary>
        /// Maps a string key to a sequence of assignments; lookups of an absent key through the
        /// indexer throw KeyNotFoundException.
        /// </summary>
        public IDictionary<string, IEnumerable<IFBlockIdentityAssignment>> BlockIdentityMap { get; private set; }

        /// <summary>
        /// <see cref="IDataSetBase.OnCreateDataSetMembers()"/>
        /// </summary>
        protected override bool OnCreateDataSetMembers()
        {
            // All three collections start empty here, so the getters are non-null from the first
            // GetInstance call.
            m_LkbInputs = new List<ILibElementInput>();
            m_ValueSupplyInfos = new Dictionary<string, IValueSupplyInfo>();
            BlockIdentityMap = new Dictionary<string, IEnumerable<IFBlockIdentityAssignment>>();
            return true;
        }

        /// <summary>
        /// <see cref="IDataSetBase.OnClearDataSetMembers()"/>
        /// </summary>
        protected override void OnClearDataSetMembers()
        {
            // Only LkbInputs and ValueSupplyInfos are emptied, in place, so references callers
            // already hold stay valid.
            m_LkbInputs.Clear();
            m_ValueSupplyInfos.Clear();
        }

        /// <summary>
        /// <see cref="IDataSetBase.OnFreeDataSetMembers()"/>
        /// </summary>
        protected override void OnFreeDataSetMembers()
        {
            // After this all three properties return null until the members are created again.
            m_LkbInputs = null;
            m_ValueSupplyInfos = null;
            BlockIdentityMap = null;
        }

        /// <summary>
        /// <see cref="DataSetAbstract.OnSelectReader()"/>
        /// </summary>
        protected override IKnowHowReader OnSelectReader()
        {
            return new FLibraryKnowHowXmlReaderPlus();
        }
        #endregion

    }
}
