using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Abstract base class to support reference accesses that are based on
    /// a block's leaf member unique accesses.
    /// 
    /// Currently we always store a relative path from a block to a data member,
    /// so no further location parameters are necessary.
    /// </summary>
    [DataContract(Name = "DataMemberReference", Namespace = "http://www.siemens.example/Automation/2016/08/Step7-Safety/PlainCodedData")]
    [KnownType(typeof(DataMemberOnBlockStorage))]
    public abstract class DataMemberReferenceStorageBase
    {
        /// <summary>
        /// Dispatcher call-back method.
        /// </summary>
        /// <typeparam name="TIn">Input data type.</typeparam>
        /// <typeparam name="TOut">Output data type.</typeparam>
        /// <param name="dispatcher">Specific dispatcher.</param>
        /// <param name="data">Input data.</param>
        /// <returns>Output data.</returns>
        public abstract TOut Accept<TIn, TOut>(IDataMemberReferenceDispatcher<TIn, TOut> dispatcher, TIn data);
    }
}
