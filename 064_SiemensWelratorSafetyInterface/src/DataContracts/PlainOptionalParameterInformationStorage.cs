using System;
using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Implements the storage contract for data on plain optional parameter information
    /// </summary>
    [DataContract(Name = "PlainOptionalParameterInformation", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class PlainOptionalParameterInformationStorage : PlainOptionalParameterStorageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlainOptionalParameterInformationStorage"/> class.
        /// </summary>
        /// <param name="parametertype">the parameter type.</param>
        /// <param name="defaultvalue">the default value.</param>
        /// <param name="identrefid">the ident ref id.</param>
        /// <param name="networkidofusage">the network id of usage.</param>
        /// <param name="xrefuidofcall">the x ref u id of call.</param>
        /// <param name="xrefnetidofcall">the x ref net id of call.</param>
        internal PlainOptionalParameterInformationStorage(OptionalParameterType parametertype, string defaultvalue, int identrefid, int networkidofusage, int xrefuidofcall,
            int xrefnetidofcall)
        {
            // The default value must not be null, but an empty string is accepted as a default.
            if (defaultvalue == null)
            {
                throw new ArgumentNullException("defaultvalue");
            }

            // The parameter type enum value is not validated.
            m_ParameterType = parametertype;
            m_DefaultValue = defaultvalue;
            m_IdentRefId = identrefid;
            // The four int identifiers are stored independently. The constructor does not check
            // them against each other, and zero or negative values pass.
            m_NetworkIdOfUsage = networkidofusage;
            m_XRefUIdOfCall = xrefuidofcall;
            // The constructor takes the call's network id last, after its uid. Swapping arguments
            // of the same int type would compile silently, so keep this order at call sites.
            m_XRefNetIdOfCall = xrefnetidofcall;
        }

        /// <summary>
        /// Gets the parameter type.
        /// </summary>
        /// <value>The parameter type.</value>
        public OptionalParameterType ParameterType
        {
            get
            {
                return m_ParameterType;
            }
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <value>The default value.</value>
        public string DefaultValue
        {
            get
            {
                return m_DefaultValue;
            }
        }

        /// <summary>
        /// Gets the ident ref id.
        /// </summary>
        /// <value>The ident ref id.</value>
        public int IdentRefId
        {
            get
            {
                return m_IdentRefId;
            }
        }

        /// <summary>
        /// Gets the network id of usage.
        /// </summary>
        /// <value>The network id of usage.</value>
        public int NetworkIdOfUsage
        {
            get
            {
                return m_NetworkIdOfUsage;
            }
        }

        /// <summary>
        /// Gets the x ref u id of call.
        /// </summary>
        /// <value>The x ref u id of call.</value>
        public int XRefUIdOfCall
        {
            get
            {
                return m_XRefUIdOfCall;
            }
        }

        /// <summary>
        /// Gets the x ref net id of call.
        /// </summary>
        /// <value>The x ref net id of call.</value>
        public int XRefNetIdOfCall
        {
            get
            {
                return m_XRefNetIdOfCall;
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
        public override TOut Accept<TIn, TOut>(IPlainOptionalParameterDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            // The call goes to the optional-parameter Visit overload.
            return dispatcher.Visit(this, data);
        }

        /// <summary>
        /// The parameter type.
        /// </summary>
        [DataMember(Name="ParameterType")]
        private readonly OptionalParameterType m_ParameterType;

        /// <summary>
        /// The default value.
        /// </summary>
        [DataMember(Name="DefaultValue")]
        private readonly string m_DefaultValue;

        /// <summary>
        /// The ident ref id.
        /// </summary>
        [DataMember(Name="IdentRefId")]
        private readonly int m_IdentRefId;

        /// <summary>
        /// The network id of usage.
        /// </summary>
        [DataMember(Name="NetworkIdOfUsage")]
        private readonly int m_NetworkIdOfUsage;

        /// <summary>
        /// The x ref u id of call.
        /// </summary>
        [DataMember(Name="XRefUIdOfCall")]
        private readonly int m_XRefUIdOfCall;

        /// <summary>
        /// The x ref net id of call.
        /// </summary>
        [DataMember(Name="XRefNetIdOfCall")]
        private readonly int m_XRefNetIdOfCall;
    }
}
