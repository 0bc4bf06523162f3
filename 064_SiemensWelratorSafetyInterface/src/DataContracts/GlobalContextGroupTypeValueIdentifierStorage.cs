/*
 * Identifies a global context group by a pair of identifier type and string value, fixed at
 * construction and returned unchanged by the getters.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "GlobalContextGroupTypeValueIdentifier")]
    public class GlobalContextGroupTypeValueIdentifierStorage : GlobalContextGroupIdentifierStorageBase
    {
        [System.Runtime.Serialization.DataMember(Name = "Type")]
        private readonly GlobalContextGroupIdentifierType m_Type;

        [System.Runtime.Serialization.DataMember(Name = "Value")]
        private readonly string m_Value;

        public GlobalContextGroupIdentifierType Type
        {
            get
            {
                return this.m_Type;
            }
        }

        public string Value
        {
            get
            {
                return this.m_Value;
            }
        }

        /// <summary>
        /// Only a null value is rejected. The content of value and the type are not inspected.
        /// </summary>
        internal GlobalContextGroupTypeValueIdentifierStorage(GlobalContextGroupIdentifierType type, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            this.m_Type = type;
            this.m_Value = value;
        }

        public override TOut Accept<TIn, TOut>(IGlobalContextGroupIdentiferDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            // Returns the result of the dispatcher's Visit overload for this identifier type. The
            // dispatcher here is the identifier dispatcher interface, not the group one.
            return dispatcher.Visit(this, data);
        }
    }
}
