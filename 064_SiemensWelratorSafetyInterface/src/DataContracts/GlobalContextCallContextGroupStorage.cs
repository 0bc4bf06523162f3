/*
 * Describes one call context group. The base class keeps the group type, identifiers and context
 * elements, and this class adds a call number, an instance B signature value, the called instance
 * name, two positions, a local number of the callable and a multi-instance flag. All values are
 * fixed at construction and exposed only through getters. Accept hands the object to the
 * dispatcher as this concrete type.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "GlobalContextCallContextGroup")]
    public class GlobalContextCallContextGroupStorage : GlobalContextGroupWithIdentifiersStorageBase
    {
        /// <summary>
        /// The data contract serializer fills these readonly fields directly when reading and does
        /// not run the constructor, so the constructor's checks cover only objects built in code.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "CallNumber")]
        private readonly uint m_CallNumber;

        [System.Runtime.Serialization.DataMember(Name = "InstanceBSignatureValue")]
        private readonly int m_InstanceBSignatureValue;

        [System.Runtime.Serialization.DataMember(Name = "CalledInstanceName")]
        private readonly string m_CalledInstanceName;

        [System.Runtime.Serialization.DataMember(Name = "PositionCall")]
        private readonly int m_PositionCall;

        [System.Runtime.Serialization.DataMember(Name = "PositionPropagation")]
        private readonly int m_PositionPropagation;

        [System.Runtime.Serialization.DataMember(Name = "LocalNumberOfCallable")]
        private readonly uint m_LocalNumberOfCallable;

        [System.Runtime.Serialization.DataMember(Name = "IsMultiInstance")]
        private readonly bool m_IsMultiInstance;

        public uint CallNumber
        {
            get
            {
                return this.m_CallNumber;
            }
        }

        public int InstanceBSignatureValue
        {
            get
            {
                return this.m_InstanceBSignatureValue;
            }
        }

        public string CalledInstanceName
        {
            get
            {
                return this.m_CalledInstanceName;
            }
        }

        public int PositionCall
        {
            get
            {
                return this.m_PositionCall;
            }
        }

        public int PositionPropagation
        {
            get
            {
                return this.m_PositionPropagation;
            }
        }

        public uint LocalNumberOfCallable
        {
            get
            {
                return this.m_LocalNumberOfCallable;
            }
        }

        public bool IsMultiInstance
        {
            get
            {
                return this.m_IsMultiInstance;
            }
        }

        /// <summary>
        /// The base constructor runs first, so a null identifiers or contextnode throws before
        /// calledinstancename is checked. For example, if all three are null, the exception names
        /// identifiers. The numeric arguments are stored as given with no range check, so negative
        /// positions are accepted.
        /// </summary>
        internal GlobalContextCallContextGroupStorage(GlobalContextGroupType contextgrouptype, IEnumerable<GlobalContextGroupIdentifierStorageBase> identifiers, IEnumerable<GlobalContextElementStorageBase> contextnode, uint callnumber, int instancebsignaturevalue, string calledinstancename, int positioncall, int positionpropagation, uint localnumberofcallable, bool ismultiinstance) : base(contextgrouptype, identifiers, contextnode)
        {
            if (calledinstancename == null)
            {
                throw new ArgumentNullException("calledinstancename");
            }
            this.m_CallNumber = callnumber;
            this.m_InstanceBSignatureValue = instancebsignaturevalue;
            this.m_CalledInstanceName = calledinstancename;
            this.m_PositionCall = positioncall;
            this.m_PositionPropagation = positionpropagation;
            this.m_LocalNumberOfCallable = localnumberofcallable;
            this.m_IsMultiInstance = ismultiinstance;
        }

        public override TOut Accept<TIn, TOut>(IGlobalContextGroupDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            // Example: a group held as GlobalContextGroupStorageBase ends up here, and the
            // dispatcher's Visit overload for GlobalContextCallContextGroupStorage receives it
            // together with data.
            return dispatcher.Visit(this, data);
        }
    }
}
