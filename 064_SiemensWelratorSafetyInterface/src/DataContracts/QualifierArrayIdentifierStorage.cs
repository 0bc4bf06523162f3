using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.DataContracts;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Storage object that supports leaf name identifiers with array indices access.
    /// Nested arrays are explicitly not supported by this type.
    /// </summary>
    [DataContract(Name = "QualifierArrayIdentifier", Namespace = "http://www.siemens.example/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class QualifierArrayIdentifierStorage : QualifierNameIdentifierStorage
    {
        /// <summary>
        /// These are the indices for one array level. The factory stores only the last level.
        /// </summary>
        [DataMember(Name = "ArrayAccess")]
        private readonly List<int> m_ArrayAccess;

        /// <summary>
        /// Access to resulting array access.
        /// </summary>
        public IEnumerable<int> ArrayAccess
        {
            get { return this.m_ArrayAccess.AsReadOnly(); }
        }

        internal QualifierArrayIdentifierStorage(string name, IEnumerable<int> arrayaccess)
            : base(name)
        {
            if (arrayaccess == null)
            {
                throw new ArgumentNullException("arrayaccess");
            }
            // The indices are copied, so the stored list does not follow later changes by the
            // caller. An empty list is allowed.
            this.m_ArrayAccess = Enumerable.ToList(arrayaccess);
        }

        /// <summary>
        /// Accepts processing dispatchers.
        /// </summary>
        /// <typeparam name="TIn">Input type.</typeparam>
        /// <typeparam name="TOut">Output type.</typeparam>
        /// <param name="dispatcher">Dispatcher visiting specific implementations.</param>
        /// <param name="data">Input data.</param>
        /// <returns>Output data.</returns>
        public override TOut Accept<TIn, TOut>(IDataMemberDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            return dispatcher.Visit(this, data);
        }
    }
}
