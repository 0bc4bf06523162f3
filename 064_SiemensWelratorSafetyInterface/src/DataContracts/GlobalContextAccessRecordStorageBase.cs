using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.DataContracts;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Base storage object to store an access record. This is not suppoted to be constructed on it's own!
    /// </summary>
    [DataContract(Name = "GlobalContextAccessRecord", Namespace = "http://www.siemens.example/Automation/2016/08/Step7-Safety/PlainCodedData")]
    [KnownType(typeof(GlobalContextAccessRecordListStorage))]
    public abstract class GlobalContextAccessRecordStorageBase
    {
        /// <summary>
        /// Method to get specific Storage.
        /// </summary>
        /// <typeparam name="TIn">Input data type.</typeparam>
        /// <typeparam name="TOut">Output data type.</typeparam>
        /// <param name="dispatcher">Dispatcher.</param>
        /// <param name="data">Input data.</param>
        /// <returns>Output data.</returns>
        public abstract TOut Accept<TIn, TOut>(IAccessRecordDispatcher<TIn, TOut> dispatcher, TIn data);
    }
}
