using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.DataContracts;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Map to access block data by a relative unique path to a data member.
    /// 
    /// If we could support explicit nested QualifierOfArray => for this structure:
    /// arr_org
    ///  -> subArray
    ///    -> x
    ///      -> subArrayNest
    ///        -> y
    /// store path arr_org[2].subArrayNest[3].y implicitly as relative path
    /// arr_org -> QualifierArrayIdentifier("arr_org", [2]) - store
    /// subArray -> QualifierOfArrayIdentifier("subArray", []) -> x -> QualifierNameIdentifier("subArrayNest") - jump over
    /// y -> QualifierArrayIdentifier("y", [3]) - store
    /// using 2 array indices from one node, required to encode the relative pathes explicitly.
    /// </summary>
    [DataContract(Name = "DataMemberOnBlock", Namespace = "http://www.siemens.example/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class DataMemberOnBlockStorage : DataMemberReferenceStorageBase
    {
        /// <summary>
        /// Block name providing the data member.
        /// If the data member is unique within a type, then this block name defines the type.
        /// Otherwise it is the name of the instance indeed, given the type by the name of an in-/output parameter.
        /// </summary>
        [DataMember(Name = "BlockName")]
        private readonly string m_BlockName;
        /// <summary>
        /// Access to the block name providing the data member.
        /// If the data member is unique within a type, then this block name defines the type.
        /// Otherwise it is the name of the instance indeed, given the type by the name of an in-/output parameter.
        /// </summary>
        public string BlockName
        {
            get { return this.m_BlockName; }
        }


        /// <summary>
        /// The order of the qualifiers is the access order from the block downward.
        /// </summary>
        [DataMember(Name = "Qualifiers")]
        private readonly List<QualifierIdentifierStorageBase> m_Qualifiers;

        /// <summary>
        /// Qualifiers to access the data member within the block.
        /// </summary>
        public IEnumerable<QualifierIdentifierStorageBase> Qualifiers
        {
            // Callers get a read-only view and cannot change the stored path.
            get { return this.m_Qualifiers.AsReadOnly(); }
        }


        internal DataMemberOnBlockStorage(string blockname,
            IEnumerable<QualifierIdentifierStorageBase> qualifiers)
        {
            if (blockname == null)
            {
                throw new ArgumentNullException("blockname");
            }
            if (qualifiers == null)
            {
                throw new ArgumentNullException("qualifiers");
            }
            this.m_BlockName = blockname;
            // The enumerable is copied, so a lazy sequence such as GenerateQualifiers is evaluated
            // once, and later changes by the caller do not reach the stored path.
            this.m_Qualifiers = Enumerable.ToList(qualifiers);
        }

        /// <summary>
        /// Dispatcher call-back method, providing the correct data mmeber type.
        /// </summary>
        /// <typeparam name="TIn">Input data type.</typeparam>
        /// <typeparam name="TOut">Output data type.</typeparam>
        /// <param name="dispatcher">Dispatcher.</param>
        /// <param name="data">Input data.</param>
        /// <returns>Output data.</returns>
        public override TOut Accept<TIn, TOut>(IDataMemberReferenceDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            return dispatcher.Visit(this, data);
        }
    }
}
