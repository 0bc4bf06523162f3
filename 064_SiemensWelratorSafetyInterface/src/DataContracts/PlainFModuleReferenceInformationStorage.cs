using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Implements the storage contract for data on plain fmodule reference information
    /// </summary>
    [DataContract(Name = "PlainFModuleReferenceInformation", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class PlainFModuleReferenceInformationStorage : PlainFModuleReferenceStorageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlainFModuleReferenceInformationStorage"/> class.
        /// </summary>
        /// <param name="objectid">the object id.</param>
        internal PlainFModuleReferenceInformationStorage(string objectid)
        {
            // A null id is rejected, but an empty string passes this check.
            if (objectid == null)
            {
                throw new ArgumentNullException("objectid");
            }

            // Strings are immutable, so storing the reference is enough to keep the value fixed.
            m_ObjectId = objectid;
        }

        /// <summary>
        /// Gets the object id.
        /// </summary>
        /// <value>The object id.</value>
        public string ObjectId
        {
            get
            {
                return m_ObjectId;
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
        public override TOut Accept<TIn, TOut>(IPlainFModuleReferenceDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            // The call goes to the module-reference Visit overload.
            return dispatcher.Visit(this, data);
        }

        /// <summary>
        /// The object id.
        /// </summary>
        [DataMember(Name="ObjectId")]
        private readonly string m_ObjectId;
    }
}
