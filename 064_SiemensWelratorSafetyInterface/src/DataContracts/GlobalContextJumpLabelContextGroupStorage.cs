/*
 * Describes a jump label context group, adding only a jump label direction to the base group's
 * type, identifiers and context elements.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "GlobalContextJumpLabelContextGroup")]
    public class GlobalContextJumpLabelContextGroupStorage : GlobalContextGroupWithIdentifiersStorageBase
    {
        [System.Runtime.Serialization.DataMember(Name = "JumpLabelDirection")]
        private readonly JumpLabelDirection m_JumpLabelDirection;

        public JumpLabelDirection JumpLabelDirection
        {
            get
            {
                return this.m_JumpLabelDirection;
            }
        }

        /// <summary>
        /// The direction is stored without a range check. Null checks for the two sequences happen
        /// in the base constructor, which runs first.
        /// </summary>
        internal GlobalContextJumpLabelContextGroupStorage(GlobalContextGroupType contextgrouptype, IEnumerable<GlobalContextGroupIdentifierStorageBase> identifiers, IEnumerable<GlobalContextElementStorageBase> contextnode, JumpLabelDirection jumplabeldirection) : base(contextgrouptype, identifiers, contextnode)
        {
            this.m_JumpLabelDirection = jumplabeldirection;
        }

        public override TOut Accept<TIn, TOut>(IGlobalContextGroupDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            // Dispatches as the jump label group type and returns the dispatcher's result.
            return dispatcher.Visit(this, data);
        }
    }
}
