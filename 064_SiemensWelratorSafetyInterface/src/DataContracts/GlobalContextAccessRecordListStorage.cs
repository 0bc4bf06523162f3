using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.DataContracts;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Storage object that reperesents a list of access records.
    /// </summary>
    [DataContract(Name = "GlobalContextAccessRecordList", Namespace = "http://www.siemens.example/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class GlobalContextAccessRecordListStorage : GlobalContextAccessRecordStorageBase
    {
        [DataMember(Name = "GlobalContextAccessSubRecord")]
        private readonly List<GlobalContextAccessSubRecordStorageBase> m_GlobalContextAccessSubRecord;

        /// <summary>
        /// List of access sub record objects.
        /// </summary>
        public IEnumerable<GlobalContextAccessSubRecordStorageBase> GlobalContextAccessSubRecord
        {
            get { return this.m_GlobalContextAccessSubRecord.AsReadOnly(); }
        }

        internal GlobalContextAccessRecordListStorage(IEnumerable<GlobalContextAccessSubRecordStorageBase> globalcontextaccesssubrecord)
        {
            if (globalcontextaccesssubrecord == null)
            {
                throw new ArgumentNullException("globalcontextaccesssubrecord");
            }
            // The sub-records are copied in the given order, so the stored list does not follow
            // later changes to the source.
            this.m_GlobalContextAccessSubRecord = globalcontextaccesssubrecord.ToList();
        }

        /// <summary>
        /// Method to get specific Storage object.
        /// </summary>
        /// <typeparam name="TIn">Input data type.</typeparam>
        /// <typeparam name="TOut">Output data type.</typeparam>
        /// <param name="dispatcher">Dispatcher.</param>
        /// <param name="data">Input data.</param>
        /// <returns>Output data.</returns>
        public override TOut Accept<TIn, TOut>(IAccessRecordDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            return dispatcher.Visit(this, data);
        }
    }
}
