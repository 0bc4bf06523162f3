/*
 * Abstract serializable base for plain tree access records. It resolves to its one known subclass
 * on reading and is visited through IPlainTreeDispatcher.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "PlainTreeAccesses")]
    [KnownType(typeof(PlainTreeGlobalAccessesWithOptionalParamsAndAccessesStorage))]
    public abstract class PlainTreeAccessesStorageBase
    {

        public abstract TOut Accept<TIn, TOut>(IPlainTreeDispatcher<TIn, TOut> dispatcher, TIn data);
    }
}
