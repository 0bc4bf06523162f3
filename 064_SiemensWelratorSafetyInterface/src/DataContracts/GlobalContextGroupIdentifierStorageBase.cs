namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System.Runtime.Serialization;



    /// <summary>
    /// Base of group identifiers. Only the type/value variant is registered for deserialization.
    /// </summary>
    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "GlobalContextGroupIdentifier")]
    [KnownType(typeof(GlobalContextGroupTypeValueIdentifierStorage))]
    public abstract class GlobalContextGroupIdentifierStorageBase
    {

        /// <summary>
        /// The dispatcher interface name keeps this spelling and must match wherever it is used.
        /// </summary>
        public abstract TOut Accept<TIn, TOut>(IGlobalContextGroupIdentiferDispatcher<TIn, TOut> dispatcher, TIn data);
    }



    // Caution: Place all manual code changes in partial classes. Changes to this file may be lost when the code is regenerated.
}
