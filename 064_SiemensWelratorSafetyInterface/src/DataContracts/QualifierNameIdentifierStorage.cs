using System;
using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.DataContracts;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Storage object that supports leaf name identifiers (no array indices due arrays are not supported by this type).
    /// </summary>
    [DataContract(Name = "QualifierNameIdentifier", Namespace = "http://www.siemens.example/Automation/2016/08/Step7-Safety/PlainCodedData")]
    [KnownType(typeof(QualifierArrayIdentifierStorage))]
    public class QualifierNameIdentifierStorage : QualifierIdentifierStorageBase
    {
        /// <summary>
        /// The KnownType for the array subclass lets an array qualifier appear wherever a name
        /// qualifier is declared.
        /// </summary>
        [DataMember(Name = "Name")]
        private readonly string m_Name;

        /// <summary>
        /// Access to the name of the block member.
        /// </summary>
        public string Name { get { return this.m_Name; } }


        /// <summary>
        /// Null is rejected, but an empty name is accepted.
        /// </summary>
        internal QualifierNameIdentifierStorage(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            this.m_Name = name;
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
