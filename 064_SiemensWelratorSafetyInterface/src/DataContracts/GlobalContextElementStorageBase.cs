namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System.Runtime.Serialization;



    /// <summary>
    /// Base of context elements. Both the plain and the V15 variant must stay listed so that either
    /// can deserialize through this base.
    /// </summary>
    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "GlobalContextElement")]
    [KnownType(typeof(GlobalContextElementWithMemberAndRestrictionsStorage))]
    [KnownType(typeof(GlobalContextElementWithMemberAndRestrictionsV15Storage))]
    public abstract class GlobalContextElementStorageBase
    {

        public abstract TOut Accept<TIn, TOut>(IGlobalContextElementDispatcher<TIn, TOut> dispatcher, TIn data);
    }



    // Caution: Place all manual code changes in partial classes. Changes to this file may be lost when the code is regenerated.
}
