/*
 * Supplies the OPC UA provider values for the functional signature by reading them from the
 * provider instance's data block in the coded tree, not from the provider object. The constructor
 * resolves the block's evtalinble once. Each configured-value property then resolves a compile
 * interface member by path and reads its value from the evtalinble's value database when it holds
 * one, and otherwise from the data member resolver. Mapping properties come from the provider's
 * object mapping with quotes removed. Each property is read afresh on every access, so the debug
 * text and the signature make the same lookups and can throw the same exceptions.
 */
using System;
using System.Text;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Calculation
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class OpcUaProviderCodedDataAccessor : IOpcUaProviderDataAccessor, IDebugInfoData
    {
        private readonly IFOpcUaProvider m_FOpcUaProvider;
        private readonly ICodedTree m_CodedTree;
        /// <summary>
        /// Assigned from InitBlockEvtalinble, which a readonly field would not allow, and written
        /// only once, during construction.
        /// </summary>
        private IBlockEvtalinble m_BlockEvtalinble;
        private readonly IDataMemberResolver m_DataMemberResolver;

        public OpcUaProviderCodedDataAccessor(IFOpcUaProvider fOpcUaProvider, ICodedTree codedTree, IDataMemberResolver dataMemberResolver)
        {
            if (fOpcUaProvider == null)
            {
                throw new ArgumentNullException("fOpcUaProvider");
            }

            if (codedTree == null)
            {
                throw new ArgumentNullException("codedTree");
            }

            if (dataMemberResolver == null)
            {
                throw new ArgumentNullException("dataMemberResolver");
            }

            // All three fields must be set before InitBlockEvtalinble runs, because it reads
            // Instance through m_FOpcUaProvider and then queries m_CodedTree.
            m_CodedTree = codedTree;
            m_FOpcUaProvider = fOpcUaProvider;
            m_DataMemberResolver = dataMemberResolver;

            // Resolving the block evtalinble in the constructor makes a provider without an
            // instance, or without an evtalinble, fail at construction rather than during
            // calculation.
            InitBlockEvtalinble();
        }

        #region ProviderProperties

        /// <summary>
        /// Gets the configured base id
        /// </summary>
        public string BaseIdConfigured
        {
            get
            {
                return ReadUuidFromDataBlock("F_OPC_UA_PROVIDER", "audnBASE_ID_SPI");
            }
        }

        /// <summary>
        /// Gets the configured provider id
        /// </summary>
        public uint ProviderIdConfigured
        {
            get
            {
                return ReadDataFromDataBlock<uint>("F_OPC_UA_PROVIDER.udnPROVIDER_ID_SPI");
            }
        }

        /// <summary>
        /// Gets the safety structure signature
        /// </summary>
        public uint SafetyStructureSignature
        {
            get
            {
                return ReadDataFromDataBlock<uint>("F_OPC_UA_PROVIDER.udnSTRUCTURE_SIGNATURE");
            }
        }

        /// <summary>
        /// Gets the safety data mapping
        /// </summary>
        public string SafetyDataMapping
        {
            get
            {
                // With no safety data mapped, the literal "none" is returned, so the signature
                // still receives a string for this slot.
                if (!m_FOpcUaProvider.ObjectMapping.HasSafetyData)
                {
                    return "none";
                }
                return CleanMappingString(m_FOpcUaProvider.ObjectMapping.SafetyData);
            }
        }

        /// <summary>
        /// Gets the base id mapping
        /// </summary>
        public string BaseIdMapping
        {
            get
            {
                if (!m_FOpcUaProvider.ObjectMapping.HasSafetyBaseId)
                {
                    return "none";
                }
                return CleanMappingString(m_FOpcUaProvider.ObjectMapping.SafetyBaseId);
            }
        }

        /// <summary>
        /// Gets the provider id mapping
        /// </summary>
        public string ProviderIdMapping
        {
            get
            {
                if (!m_FOpcUaProvider.ObjectMapping.HasSafetyProviderId)
                {
                    return "none";
                }
                return CleanMappingString(m_FOpcUaProvider.ObjectMapping.SafetyProviderId);
            }
        }

        /// <summary>
        /// Gets the input signal mapping
        /// </summary>
        public string InputSignalsMapping
        {
            get
            {
                if (!m_FOpcUaProvider.ObjectMapping.HasInputSignals)
                {
                    return "none";
                }
                return CleanMappingString(m_FOpcUaProvider.ObjectMapping.InputSignals);
            }
        }

        public IFInstanceDataBlock Instance
        {
            get
            {
                // Throws instead of returning null, so the constructor and every data block read
                // fail with a FunctionalSignatureException naming the provider when it has no
                // instance.
                if (m_FOpcUaProvider.HasInstance)
                {
                    return m_FOpcUaProvider.Instance.FBlock as IFInstanceDataBlock;
                }
                throw new FunctionalSignatureException("The OpcUaProvider " + m_FOpcUaProvider.Name + " has no instance");
            }
        }

        /// <summary>
        /// Removes every double quote, e.g. "Data".Sig becomes Data.Sig.
        /// </summary>
        private string CleanMappingString(string mapping)
        {
            return mapping.Replace("\"", string.Empty);
        }

        #endregion

        #region Datablock Access

        /// <summary>
        /// The member is resolved first, so an unknown path throws FunctionalSignatureException
        /// before any value source is consulted. The value database is used only when the block has
        /// one and it holds a long entry for the member; otherwise the resolver reads the member
        /// directly as T.
        /// </summary>
        private T ReadDataFromDataBlock<T>(string memberName)
        {
            ICompileInterfaceMember compileInterfaceMember = GetCompileInterfaceMemberFromBlock(memberName);

            long value;
            ValueDatabaseType valueDatabaseType;
            if (m_BlockEvtalinble.HasValueDatabase &&
                m_BlockEvtalinble.ValueDatabase.GetTypeInstance<long>()
                                 .TryGetValue(compileInterfaceMember, out value, out valueDatabaseType))
            {
                // Convert.ChangeType narrows the stored long to T with a range check, so for T =
                // uint a stored 7 gives 7u, while a negative value throws OverflowException.
                return (T) Convert.ChangeType(value, typeof (T));
            }
            return m_DataMemberResolver.ResolveDataMember(compileInterfaceMember).GetValue<T>();
        }

        private string ReadUuidFromDataBlock(string instanceName, string sGuidMemberName)
        {
            // Reads four longs with paths from
            // F_OPC_UA_PROVIDER.audnBASE_ID_SPI.audnBASE_ID_SPI[0] to [3], repeating the member
            // name as the array name. FromLongArray then combines them in index order, and this
            // method returns its string form.
            var uuidParts = new long[4];
            for (int i = 0; i < 4; i++)
            {
                uuidParts[i] = (ReadDataFromDataBlock<long>(string.Format("{0}.{1}.{2}[{3}]",
                    instanceName, sGuidMemberName, sGuidMemberName, i)));
            }
            return uuidParts.FromLongArray().ToString();
        }

        private void InitBlockEvtalinble()
        {
            IBlockEvtalinble blockEvtalinble;
            // Instance throws first if the provider has none, so this exception covers only a
            // missing evtalinble.
            if (!m_CodedTree.TryGetEvtalinble(Instance, out blockEvtalinble))
            {
                throw new FunctionalSignatureException("A blockevtalinble for the communication " +
                                                       m_FOpcUaProvider.Name + " could not be found");
            }
            m_BlockEvtalinble = blockEvtalinble;
        }

        private ICompileInterfaceMember GetCompileInterfaceMemberFromBlock(string memberName)
        {
            ICompileInterfaceMember compileInterfaceMember;
            if (
                !m_DataMemberResolver.TryResolveCompileInterfaceMember(Instance.CompileInterface, memberName,
                    out compileInterfaceMember))
            {
                throw new FunctionalSignatureException("The OpcUaProvider instance has no member " + memberName);
            }
            return compileInterfaceMember;
        }

        #endregion

        #region IDebugInfoData

        public bool HasDebugInfo
        {
            get { return true; }
        }

        public string DebugInfo
        {
            get { return BuildDebugInfo(); }
        }

        /// <summary>
        /// Lists the values in the same order in which the signature part feeds them to the CRC.
        /// Reading them repeats every data block lookup, so this can throw the same
        /// FunctionalSignatureException as the calculation.
        /// </summary>
        public string BuildDebugInfo()
        {
            var builder = new StringBuilder();

            builder.Append("FunctionalSignature: ");

            builder.Append("BaseIdConfigured:'" + BaseIdConfigured + "',");
            builder.Append(string.Format("ProviderIdConfigured:'{0}',", ProviderIdConfigured));
            builder.Append(string.Format("SafetyStructureSignature:'{0}',", SafetyStructureSignature));
            builder.Append("SafetyDataMapping:'" + SafetyDataMapping + "',");
            builder.Append("BaseIdMapping:'" + BaseIdMapping + "',");
            builder.Append("ProviderIdMapping:'" + ProviderIdMapping + "',");
            builder.Append("InputSignalsMapping:'" + InputSignalsMapping + "'");

            return builder.ToString();
        }

        #endregion
    }
}
