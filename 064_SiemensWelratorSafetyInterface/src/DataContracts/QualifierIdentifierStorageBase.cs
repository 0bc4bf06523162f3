using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.DataContracts;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Base storage object that is able to store multiple leaf node identifiers.
    /// </summary>
    [DataContract(Name = "QualifierIdentifier", Namespace = "http://www.siemens.example/Automation/2016/08/Step7-Safety/PlainCodedData")]
    [KnownType(typeof(QualifierNameIdentifierStorage))]
    [KnownType(typeof(QualifierArrayIdentifierStorage))]
    public abstract class QualifierIdentifierStorageBase
    {
        /// <summary>
        /// Called by the dispatchers to visit classes of type QualifierNameIdentifierStorage and QualifierArrayIdentifierStorage.
        /// </summary>
        /// <typeparam name="TIn">Input type.</typeparam>
        /// <typeparam name="TOut">Output type.</typeparam>
        /// <param name="dispatcher">Processing dispatcher.</param>
        /// <param name="data">Input type.</param>
        /// <returns>Output type.</returns>
        public abstract TOut Accept<TIn, TOut>(IDataMemberDispatcher<TIn, TOut> dispatcher, TIn data);
    }
}
