/*
 * Keeps the library descriptions in one lazily built, shared instance, following the same pattern
 * as the know-how data set. The Lazy factory creates the object and runs CreateDataSetMembers. The
 * base class's hooks then allocate, empty or drop the IFailsafeLibDescr list, and OnSelectReader
 * supplies an FLibraryKnowHowXmlReader. LibKnowledge is a public settable property that these
 * hooks never touch, so it holds whatever a caller last assigned.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Safety.Generation.Common.Utilities;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.DataSets;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.KnowHow.Readers;
using Siemens.Welrator.Safety.Tia.KnowHow.Reader;

namespace Siemens.Welrator.Safety.Tia.KnowHow.DataSets
{
    internal class LibraryDataSet : DataSetAbstract, ILibraryDataSet
    {
        #region fields

        /// <summary>
        /// Runs once, so every GetInstance call returns this one instance, already set up.
        /// </summary>
        private static readonly Lazy<ILibraryDataSet> s_LibraryDataSetSingleton =
            new Lazy<ILibraryDataSet>(() =>
            {
                var instance = new LibraryDataSet();
                instance.CreateDataSetMembers();
                return instance;
            });

        private List<IFailsafeLibDescr> m_FLibDescrs;

        #endregion

        #region methods

        /// <summary>
        /// <see cref="ILibraryDataSet.GetInstance()"/>
        /// </summary>
        public static ILibraryDataSet GetInstance()
        {
            return s_LibraryDataSetSingleton.Value;
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        private LibraryDataSet()
        {
        }
        #endregion

        #region properties

        /// <summary>
        /// <see cref="ILibraryDataSet.LibKnowledge"/>
        /// </summary>
        public IFailsafeLibKnowledge LibKnowledge { get; set; }

        /// <summary>
        /// <see cref="IDataSetBase.OnCreateDataSetMembers()"/>
        /// </summary>
        protected override bool OnCreateDataSetMembers()
        {
            m_FLibDescrs = new List<IFailsafeLibDescr>();

            return true;
        }

        /// <summary>
        /// <see cref="IDataSetBase.OnClearDataSetMembers()"/>
        /// </summary>
        protected override void OnClearDataSetMembers()
        {
            // Empties the list in place; the list must have been created first.
            m_FLibDescrs.Clear();
        }

        /// <summary>
        /// <see cref="IDataSetBase.OnFreeDataSetMembers()"/>
        /// </summary>
        protected override void OnFreeDataSetMembers()
        {
            // After this the list is null until OnCreateDataSetMembers runs again.
            m_FLibDescrs = null;
        }

        /// <summary>
        /// <see cref="DataSetAbstract.OnSelectReader()"/>
        /// </summary>
        protected override IKnowHowReader OnSelectReader()
        {
            // A new reader is created on each call.
            return new FLibraryKnowHowXmlReader();
        }
        #endregion
    }
}
