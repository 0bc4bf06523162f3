namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System.Runtime.Serialization;



    /// <summary>
    /// Base of global context groups. The serializer can only resolve the subclasses listed here,
    /// so a new subclass must be added to this list.
    /// </summary>
    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "GlobalContextGroup")]
    [KnownType(typeof(GlobalContextCutPointGroupStorage))]
    [KnownType(typeof(GlobalContextCallContextGroupStorage))]
    [KnownType(typeof(GlobalContextCorrectionContextGroupStorage))]
    [KnownType(typeof(GlobalContextJumpLabelContextGroupStorage))]
    [KnownType(typeof(GlobalContextGroupWithIdentifiersStorageBase))]
    public abstract class GlobalContextGroupStorageBase
    {

        public abstract TOut Accept<TIn, TOut>(IGlobalContextGroupDispatcher<TIn, TOut> dispatcher, TIn data);
    }



    // Caution: Place all manual code changes in partial classes. Changes to this file may be lost when the code is regenerated.
}
