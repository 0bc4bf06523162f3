using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.DataContracts;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Storage object interface that represents an access sub record.
    /// </summary>
    [DataContract(Name = "GlobalContextAccessSubRecord", Namespace = "http://www.siemens.example/Automation/2016/08/Step7-Safety/PlainCodedData")]
    [KnownType(typeof(GlobalContextLocalAccessSubRecordToDatamemberStorage))]
    [KnownType(typeof(GlobalContextLocalAccessSubRecordToItemDataStorage))]
    [KnownType(typeof(GlobalContextAccessSubRecordWithTypeStorageBase))]
    public abstract class GlobalContextAccessSubRecordStorageBase
    {
        /// <summary>
        /// Method to get specific Storage.
        /// </summary>
        /// <typeparam name="TIn">Input data type.</typeparam>
        /// <typeparam name="TOut">Output data type.</typeparam>
        /// <param name="dispatcher">Dispatcher.</param>
        /// <param name="data">Input data.</param>
        /// <returns>Output data.</returns>
        public abstract TOut Accept<TIn, TOut>(IAccessSubRecordDispatcher<TIn, TOut> dispatcher, TIn data);
    }
}
