namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;



    /// <summary>
    /// Group that adds no data of its own. It differs from its siblings only in its type, which
    /// selects the visitor overload.
    /// </summary>
    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "GlobalContextCutPointGroup")]
    public class GlobalContextCutPointGroupStorage : GlobalContextGroupWithIdentifiersStorageBase
    {

        /// <summary>
        /// Only forwards to the base, which performs the null checks and copies.
        /// </summary>
        internal GlobalContextCutPointGroupStorage(GlobalContextGroupType contextgrouptype, IEnumerable<GlobalContextGroupIdentifierStorageBase> identifiers, IEnumerable<GlobalContextElementStorageBase> contextnode) : base(contextgrouptype, identifiers, contextnode)
        {
        }

        /// <summary>
        /// Dispatches to the cut-point overload. A null dispatcher throws.
        /// </summary>
        public override TOut Accept<TIn, TOut>(IGlobalContextGroupDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            return dispatcher.Visit(this, data);
        }
    }



    // Caution: Place all manual code changes in partial classes. Changes to this file may be lost when the code is regenerated.
}
