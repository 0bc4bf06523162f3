/*
 * Abstract serializable base for plain access type records. Its one KnownType entry lets the
 * serializer resolve the information subclass.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "PlainAccessType")]
    [KnownType(typeof(PlainAccessTypeInformationStorage))]
    public abstract class PlainAccessTypeStorageBase
    {

        public abstract TOut Accept<TIn, TOut>(IPlainAccessTypeDispatcher<TIn, TOut> dispatcher, TIn data);
    }
}
