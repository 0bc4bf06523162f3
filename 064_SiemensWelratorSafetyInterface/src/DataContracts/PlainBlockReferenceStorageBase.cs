using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Implements the storage contract for data on plain block reference
    /// </summary>
    [DataContract(Name = "PlainBlockReference", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
    [KnownType(typeof(PlainBlockReferenceInformationStorage))]
    public abstract class PlainBlockReferenceStorageBase
    {
        /// <summary>
        /// Accepts the specified dispatcher.
        /// </summary>
        /// <typeparam name="TIn">The type of the in.</typeparam>
        /// <typeparam name="TOut">The type of the out.</typeparam>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="data">The data.</param>
        /// <returns>The return value.</returns>
        public abstract TOut Accept<TIn, TOut>(IPlainBlockReferenceDispatcher<TIn, TOut> dispatcher, TIn data);
    }
}
