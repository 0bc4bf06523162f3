using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Implements the storage contract for data on plain safety program tree global accesses list with optional parameters and accesses information
    /// </summary>
    [DataContract(Name = "PlainTreeGlobalAccessesWithOptionalParamsAndAccesses", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class PlainTreeGlobalAccessesWithOptionalParamsAndAccessesStorage : PlainTreeAccessesStorageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlainTreeGlobalAccessesWithOptionalParamsAndAccessesStorage"/> class.
        /// </summary>
        /// <param name="globalaccesses">the list of global accesses.</param>
        /// <param name="optionalparameters">the list of optional parameters.</param>
        /// <param name="plainaccesses">the list of plain accesses.</param>
        internal PlainTreeGlobalAccessesWithOptionalParamsAndAccessesStorage(IEnumerable<PlainGlobalAccessStorageBase> globalaccesses,
            IEnumerable<PlainOptionalParameterStorageBase> optionalparameters, IEnumerable<PlainAccessTypeInformationStorage> plainaccesses)
        {
            // The constructor runs only when the tree is built in code. DataContractSerializer
            // does not call constructors on deserialization, so these null checks do not guard
            // lists read back from a stream.
            if (globalaccesses == null)
            {
                throw new ArgumentNullException("globalaccesses");
            }
            if (optionalparameters == null)
            {
                throw new ArgumentNullException("optionalparameters");
            }
            if (plainaccesses == null)
            {
                throw new ArgumentNullException("plainaccesses");
            }

            // Each sequence is copied once here. Later changes to the caller's source therefore
            // never reach this record, and a lazy query is evaluated exactly once.
            m_GlobalAccesses = globalaccesses.ToList();
            // An empty sequence is accepted and is stored as an empty list, not as null.
            m_OptionalParameters = optionalparameters.ToList();
            // All three checks run before any field is assigned, so a null argument leaves no
            // partly built instance.
            m_PlainAccesses = plainaccesses.ToList();
        }

        /// <summary>
        /// Gets the list of global accesses.
        /// </summary>
        /// <value>The list of global accesses.</value>
        public IEnumerable<PlainGlobalAccessStorageBase> GlobalAccesses
        {
            get
            {
                // AsReadOnly wraps the stored list without copying it. Callers cannot cast the
                // result back to List and add or remove items, but they still see the same element
                // objects.
                return m_GlobalAccesses.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the list of optional parameters.
        /// </summary>
        /// <value>The list of optional parameters.</value>
        public IEnumerable<PlainOptionalParameterStorageBase> OptionalParameters
        {
            get
            {
                return m_OptionalParameters.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the list of plain accesses.
        /// </summary>
        /// <value>The list of plain accesses.</value>
        public IEnumerable<PlainAccessTypeInformationStorage> PlainAccesses
        {
            get
            {
                return m_PlainAccesses.AsReadOnly();
            }
        }

        /// <summary>
        /// Accepts the specified dispatcher.
        /// </summary>
        /// <typeparam name="TIn">The type of the in.</typeparam>
        /// <typeparam name="TOut">The type of the out.</typeparam>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="data">The data.</param>
        /// <returns>The return value.</returns>
        public override TOut Accept<TIn, TOut>(IPlainTreeDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            // A null dispatcher fails here with the parameter name, instead of as a
            // NullReferenceException inside Visit.
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            // Double dispatch: passing this with its static type picks the Visit overload for this
            // exact record type.
            return dispatcher.Visit(this, data);
        }

        /// <summary>
        /// The list of global accesses.
        /// </summary>
        [DataMember(Name="GlobalAccesses")]
        private readonly List<PlainGlobalAccessStorageBase> m_GlobalAccesses;

        /// <summary>
        /// The list of optional parameters.
        /// </summary>
        [DataMember(Name="OptionalParameters")]
        private readonly List<PlainOptionalParameterStorageBase> m_OptionalParameters;

        /// <summary>
        /// The list of plain accesses.
        /// </summary>
        [DataMember(Name="PlainAccesses")]
        private readonly List<PlainAccessTypeInformationStorage> m_PlainAccesses;
    }
}
