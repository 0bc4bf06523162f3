namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System.Runtime.Serialization;



    /// <summary>
    /// Root of the access and call tree. Only the list variant is registered as a known type, so
    /// other subclasses would fail to deserialize.
    /// </summary>
    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "GlobalEvtaLinndCallTree")]
    [KnownType(typeof(GlobalAndCallTreeListStorage))]
    public abstract class GlobalAndCallTreeStorageBase
    {

        /// <summary>
        /// Visitor entry point. Each subclass dispatches to its own overload.
        /// </summary>
        public abstract TOut Accept<TIn, TOut>(IGlobalAndCallTreeDispatcher<TIn, TOut> dispatcher, TIn data);
    }



    // Caution: Place all manual code changes in partial classes. Changes to this file may be lost when the code is regenerated.
}
